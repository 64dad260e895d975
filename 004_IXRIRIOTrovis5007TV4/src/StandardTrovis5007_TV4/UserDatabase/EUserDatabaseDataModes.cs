namespace IXRIRIO.StandardTrovis5007_TV4.UserDatabase
{
    /// <summary>
    /// Which list of the user database a search box filters.
    /// </summary>
    public enum EUserDatabaseDataModes
    {
        MediumInfo,
        TanksInfo
    }
}
