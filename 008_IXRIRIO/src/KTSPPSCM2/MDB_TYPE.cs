namespace IXRIRIO.KTSPPSCM2 {
	/// <summary>
	/// Name of the holding-register item kind used by the read job.
	/// </summary>
	public static class MDB_TYPE {
		public const MDBTYPE HR = MDBTYPE.HR;
	}
}
