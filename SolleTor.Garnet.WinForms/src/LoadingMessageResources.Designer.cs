namespace SolleTor.Garnet.WinForms
{
    using System.Resources;

    /// <summary>
    /// Strongly typed access to the strings of LoadingMessageResources.resx.
    /// </summary>
    internal class LoadingMessageResources
    {
        private static ResourceManager g_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (g_resourceManager == null)
                {
                    g_resourceManager = new ResourceManager("SolleTor.Garnet.WinForms.LoadingMessageResources", typeof(LoadingMessageResources).Assembly);
                }
                return g_resourceManager;
            }
        }

        /// <summary>
        /// The text shown while loading when no messages are given.
        /// </summary>
        internal static string LoadingMessageForm_LoadingMessage
        {
            get { return ResourceManager.GetString("LoadingMessageForm_LoadingMessage"); }
        }
    }
}
