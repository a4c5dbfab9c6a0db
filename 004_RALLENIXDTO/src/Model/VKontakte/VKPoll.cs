/*
 * VKontakte poll attachment: the question and its vote count.
 */
namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKPoll
    {
        public long id { get; set; }
        public long owner_id { get; set; }
        public long created { get; set; }
        public string question { get; set; }
        public int votes { get; set; }
        public long answer_id { get; set; }
    }
}
