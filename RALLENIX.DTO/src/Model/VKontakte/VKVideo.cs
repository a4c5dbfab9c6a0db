/*
 * Assorted VKontakte models: a geo tag, graffiti, a generic count-and-items list and push
 * settings.
 */
using System.Collections.Generic;

namespace RALLENIX.DTO.Model.VKontakte
{
    /// <summary>
    /// coordinates is one string, not parsed into numbers.
    /// </summary>
    public class VKGeo
    {
        public string type { get; set; }
        public string coordinates { get; set; }
        public VKPlace place { get; set; }
    }
    public class VKGraffiti
    {
        public long id { get; set; }

        public long owner_id { get; set; }

        public string photo_200 { get; set; }

        public string photo_586 { get; set; }
    }
    /// <summary>
    /// count comes straight from the JSON and is not derived from items.
    /// </summary>
    public class VKList<T>
    {
        public int count { get; set; }

        public List<T> items { get; set; }
    }
    /// <summary>
    /// Both values are ints and read as 0 when absent.
    /// </summary>
    public class VKPushSettings
    {
        public int disabled_until { get; set; }
        public int sound { get; set; }
    }
    /// <summary>
    /// VKontakte video object; the photo_* fields are its preview images, player the embed address.
    /// </summary>
    public class VKVideo
    {
        public long id { get; set; }
        public long owner_id { get; set; }
        public string title { get; set; }
        public string photo_130 { get; set; }
        public string photo_320 { get; set; }
        public string player { get; set; }
    }
}
