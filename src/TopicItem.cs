/*
 * Pairs a number, nNumber, with a topic string, sTopic, as held in HTTPInfo.puburl.
 */
namespace EBOX
{
    public class TopicItem
    {
        public int nNumber { get; set; }
        public string sTopic { get; set; }

        public TopicItem()
        {

        }
    }
}
