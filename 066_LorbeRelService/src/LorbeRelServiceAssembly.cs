namespace LorbeRel.Service
{
    /// <summary>
    /// Gives code one place to get this assembly, for scanning it by reflection.
    /// </summary>
    public static class LorbeRelServiceAssembly
    {
        public static readonly System.Reflection.Assembly Value = typeof(LorbeRelServiceAssembly).Assembly;
    }
}
