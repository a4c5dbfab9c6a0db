/*
 * Generic result wrapper pairing a list of items with a total count.
 */
using System.Collections.Generic;

namespace RALLENIX.DTO.Model.RALLENIX
{
    public class ListRALLENIX<T>
    {
        public List<T> data { get; set; }

        public int total { get; set; }
    }
}
