using System;
using System.Runtime.CompilerServices;
using IXRIRIO.StandardTrovis5007_TV4.Media;
using IXRIRIO.StandardTrovisCommonSIF;
using IXRIRIO.StandardTrovis5007_TV4.UserDatabase.Services;
using IXRIRIO.CoreObjects;
using IXRIRIO.Trovis5007_TV4;

namespace IXRIRIO.StandardTrovis5007_TV4.UserDatabase
{
    /// <summary>
    /// Data core of the user database media page: exchanges entries with the active medium
    /// (parameter "medium", 1..8) of the module's parameters and its density settings.
    /// </summary>
    public class CUserDatabaseMediaSIF : CBaseSif, IUserDatabaseMediaInfoTrovisViewService
    {
        /// <summary>
        /// constructor
        /// </summary>
        public CUserDatabaseMediaSIF()
        {
            // the page's texts come from CMediaResources, which the module's language class fills
            RuntimeHelpers.RunClassConstructor(typeof(CStaticLanguage).TypeHandle);
        }

        /// <summary>
        /// Raised after the pressure unit parameter changed.
        /// </summary>
        public event EventHandler OperatingPressureUnitChanged;

        /// <summary>
        /// Unit the operating pressure is shown in: "mbar", "bar", "kPa" or "psi".
        /// </summary>
        public string OperatingPressureUnit
        {
            get { return getParameter("pressureUnit").Value; }
        }

        /// <summary>
        /// Takes the application info and follows the pressure unit parameter.
        /// </summary>
        public override void init(IApplicationInfo a_applicationInfo)
        {
            base.init(a_applicationInfo);
            getParameter("pressureUnit").PropertyChanged += (sender, e) => OperatingPressureUnitChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Writes the entry into the active medium and the density settings; a filling limit
        /// (fraction) goes into the container's permissible filling limit (%).
        /// </summary>
        public void SetCurrentMediumInfo(CUserDatabaseMediumInfo a_mediumInfo)
        {
            getParameter(activeMediumId("Name")).Value = a_mediumInfo.gas;
            getParameter(activeMediumId("Rho")).doubleValue = a_mediumInfo.fluidDensity;
            getParameter("densityCalc").intValue = (int)a_mediumInfo.densityCalculation;
            getParameter("densityMedium").intValue = a_mediumInfo.mediumForDensityCorrection;
            getParameter("opPressure").doubleValue = a_mediumInfo.operatingPressure;
            if (a_mediumInfo.operatingFillingLimit.HasValue)
            {
                getParameter("tankLimit").doubleValue = a_mediumInfo.operatingFillingLimit.Value * 100;
            }
        }

        /// <summary>
        /// A new entry of the active medium and the density settings.
        /// </summary>
        public CUserDatabaseMediumInfo GetCurrentMediumInfo()
        {
            return new CUserDatabaseMediumInfo
            {
                gas = getParameter(activeMediumId("Name")).Value,
                fluidDensity = getParameter(activeMediumId("Rho")).doubleValue,
                densityCalculation = (EDensityCalculation)getParameter("densityCalc").intValue,
                mediumForDensityCorrection = getParameter("densityMedium").intValue,
                operatingPressure = getParameter("opPressure").doubleValue,
                operatingFillingLimit = getParameter("tankLimit").doubleValue / 100
            };
        }

        /// <summary>
        /// Id of a parameter of the active medium, e.g. "m3Name".
        /// </summary>
        private string activeMediumId(string a_strField)
        {
            return "m" + getParameter("medium").intValue + a_strField;
        }
    }
}
