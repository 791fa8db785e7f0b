namespace Dynamic
{
    public static class FixedValue
    {
        /// <summary>
        /// The plane a new player flies; the plane table must keep it usable at level 1.
        /// </summary>
        public const uint DefaultPlaneIDCanUsed = 1;
    }
}
