namespace PelraRio.OldModels
{
	/// <summary>
	/// Sign-up reply; RegisterResultEnum is only meaningful when Success is false.
	/// </summary>
	public class RegisterModelResult
	{
		public enum RegisterResultError
		{
			/// <summary>
			/// Email in use
			/// </summary>
			EmailInUse = 1,
			/// <summary>
			/// Username in use
			/// </summary>
			UsernameInUse = 2
		}

		//Enum for which error they got, if error
		public RegisterResultError RegisterResultEnum { get; set; }
		//Error message
		public string Error { get; set; }
		//Success
		public bool Success { get; set; }
		//UserID upon success
		public string UserID { get; set; }
	}
}
