using System.Runtime.CompilerServices;
using IXRIRIO.StandardTrovis5007_TV4.Containers;
using IXRIRIO.StandardTrovisCommonSIF;
using IXRIRIO.StandardTrovis5007_TV4.UserDatabase.Services;
using IXRIRIO.Trovis5007_TV4;

namespace IXRIRIO.StandardTrovis5007_TV4.UserDatabase
{
    /// <summary>
    /// Data core of the user database tanks page: exchanges entries with the container of the
    /// module's parameters (the TAG as the tank's id).
    /// </summary>
    public class CUserDatabaseTanksSIF : CBaseSif, IUserDatabaseTanksInfoTrovisViewService
    {
        /// <summary>
        /// constructor
        /// </summary>
        public CUserDatabaseTanksSIF()
        {
            // the page's texts come from CMediaResources, which the module's language class fills
            RuntimeHelpers.RunClassConstructor(typeof(CStaticLanguage).TypeHandle);
        }

        /// <summary>
        /// Writes the entry into the container parameters.
        /// </summary>
        public void SetCurrentTankInfo(CUserDatabaseTankInfo a_tankInfo)
        {
            getParameter("ovTag").Value = a_tankInfo.id;
            getParameter("tankType").intValue = (int)a_tankInfo.containerType;
            getParameter("tankEnds").intValue = (int)a_tankInfo.bottomShape;
            getParameter("tankL").doubleValue = a_tankInfo.length;
            getParameter("tankD").doubleValue = a_tankInfo.diameter;
            getParameter("tankVehicle").intValue = a_tankInfo.vehicle ? 1 : 0;
        }

        /// <summary>
        /// A new entry of the container parameters.
        /// </summary>
        public CUserDatabaseTankInfo GetCurrentTankInfo()
        {
            return new CUserDatabaseTankInfo
            {
                id = getParameter("ovTag").Value,
                containerType = (EContainerType)getParameter("tankType").intValue,
                bottomShape = (EBottomShape)getParameter("tankEnds").intValue,
                length = getParameter("tankL").doubleValue,
                diameter = getParameter("tankD").doubleValue,
                vehicle = getParameter("tankVehicle").intValue != 0
            };
        }
    }
}
