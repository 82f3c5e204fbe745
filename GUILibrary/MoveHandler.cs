/*
 * Lists seven move directions and declares a delegate that receives one of them.
 */
namespace GUILibrary
{
    public enum MoveDirection
    {
        Up,
        Down,
        Left,
        Right,
        Center,
        LeftHolded,
        RightHolded
    }

    public delegate void MoveHandler(MoveDirection direction); 
}
