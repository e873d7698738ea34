    /// <summary>
    /// Mutable value type holding two integers, First and Second.
    /// </summary>
    internal struct IntPair
    {
        public int First;
        public int Second;

        public IntPair(int first, int second)
        {
            this.First = first;
            this.Second = second;
        }
    }
