namespace IXRIRIO.KTSPPSCM2 {
	/// <summary>
	/// Modbus names of the item kinds (CKTCommItem.m_MDBtype).
	/// </summary>
	public static class KTSPPSCM2Constants {
		/// <summary>
		/// Items read with this function go to the holding-register blocks.
		/// </summary>
		public static class FunctionCode {
			public const MDBTYPE READ_HOLDING_REGISTERS = MDBTYPE.HR;
		}
	}
}
