/*
 * Declares a delegate type for callbacks that take a single integer.
 */
namespace Evvaro
{
    public delegate void IntDelegate(int param);
}
