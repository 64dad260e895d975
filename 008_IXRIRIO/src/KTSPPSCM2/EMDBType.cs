namespace IXRIRIO.KTSPPSCM2 {
	/// <summary>
	/// Name of the 16-bit read/write register item kind used by the write job; all other kinds
	/// are bit (coil) items.
	/// </summary>
	public static class EMDBType {
		public const MDBTYPE kMDBInt16_Read_Write = MDBTYPE.HR;
	}
}
