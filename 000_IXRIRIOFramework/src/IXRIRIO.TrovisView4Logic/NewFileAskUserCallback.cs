namespace IXRIRIO.TrovisView4Logic
{
    /// <summary>
    /// Asks the user for the module and version of a new project; false when cancelled.
    /// </summary>
    public delegate bool NewFileAskUserCallback(out string a_strModuleKey, out int a_nVersionNr);
}
