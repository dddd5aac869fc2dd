namespace Resources
{
    /// <summary>
    /// The texts of Resource.resx (embedded as NorneRia.Resources.Resource).
    /// </summary>
    internal class Resource
    {
        private static readonly global::System.Resources.ResourceManager resourceMan = new global::System.Resources.ResourceManager("NorneRia.Resources.Resource", typeof(Resource).Assembly);

        internal static string InventoryDeviceNotStarted { get { return resourceMan.GetString("InventoryDeviceNotStarted"); } }

        internal static string InventoryDeviceNotStartedWithDepartment { get { return resourceMan.GetString("InventoryDeviceNotStartedWithDepartment"); } }

        internal static string InventoryStart { get { return resourceMan.GetString("InventoryStart"); } }

        internal static string InventoryStop { get { return resourceMan.GetString("InventoryStop"); } }
    }
}
