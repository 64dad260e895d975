using IXRIRIO.StandardTrovis5007_TV4.Containers;

namespace IXRIRIO.StandardTrovis5007_TV4.UserDatabase
{
    /// <summary>
    /// A tank of the user database.
    /// </summary>
    public class CUserDatabaseTankInfo
    {
        /// <summary>
        /// Name (TAG) of the tank.
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// Orientation of the shell.
        /// </summary>
        public EContainerType containerType { get; set; }

        /// <summary>
        /// Length of the shell in m.
        /// </summary>
        public double length { get; set; }

        /// <summary>
        /// Diameter in m.
        /// </summary>
        public double diameter { get; set; }

        /// <summary>
        /// Shape of the ends.
        /// </summary>
        public EBottomShape bottomShape { get; set; }

        /// <summary>
        /// True for a tank on a vehicle.
        /// </summary>
        public bool vehicle { get; set; }
    }
}
