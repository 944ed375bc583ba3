namespace LorbeRel.Application.Core.ViewModels.Common
{
    public static class Consts
    {
#if IS_REDESIGN_BUILD
        public const bool IsRedesignBuild = true;
#else
        public const bool IsRedesignBuild = false;
#endif
    }
}
