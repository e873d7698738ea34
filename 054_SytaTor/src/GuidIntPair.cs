/*
 * Mutable value pair tying a Guid to an integer index.
 */
using System;

    internal struct GuidIntPair
    {
        public Guid Id;
        public int Index;

        public GuidIntPair(Guid id, int index)
        {
            this.Id = id;
            this.Index = index;
        }
    }
