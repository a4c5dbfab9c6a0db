/*
 * Groups the direct messages exchanged with one opponent. CompareTo orders dialogs by opponent id,
 * so both dialogs must have Opponent set.
 */
using System;
using System.Collections.Generic;

namespace RALLENIX.DTO.Model.Twitter
{
    public class TwDialog : IComparable<TwDialog>
    {
        public List<TwDirectMessage> DirectMessages { get; set; }

        public TwUsers Opponent { get; set; }

        public int CompareTo(TwDialog compareObject)
        {
            return Opponent.id.CompareTo(compareObject.Opponent.id);
        }
    }
}
