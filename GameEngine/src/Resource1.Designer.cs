namespace GameEngine
{
    /// <summary>
    /// The engine's own content (Resource1.resx), read by cGameEngine.PrivateContent.
    /// </summary>
    internal class Resource1
    {
        static System.Resources.ResourceManager resourceMan;

        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new System.Resources.ResourceManager("GameEngine.Resource1", typeof(Resource1).Assembly);
                return resourceMan;
            }
        }
    }
}
