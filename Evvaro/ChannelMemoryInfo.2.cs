/*
 * Plain record of name, id, nbPodcasts and sizeInKB; id starts at -1.
 */
namespace Evvaro
{
    public class ChannelMemoryInfo
    {
        public ChannelMemoryInfo()
        {
        }

        public string name;
        public int id = -1;
        public int nbPodcasts = 0;
        public int sizeInKB = 0;
    }
}
