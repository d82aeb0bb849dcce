/*
 * Shared constants; holds the resource key string for the container view data template.
 */
namespace lanleLor.Fca
{
    internal static class Consts
    {
        public const string ContainerViewDataTemplateKey = "ContainerViewDataTemplate";
    }
}
