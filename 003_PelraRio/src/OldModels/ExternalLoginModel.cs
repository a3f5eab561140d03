namespace PelraRio.OldModels
{
	/// <summary>
	/// Sign-in request through an outside provider; fill only the matching provider object.
	/// </summary>
	public class ExternalLoginModel : ClientBaseModel
	{
		//Provider key from the provider (Google / Facebook ID)
		public string ProviderKey { get; set; }
		//Provider FB / GOOGLE etc //pass down in upper case
		public string Provider { get; set; }

		//Set this if provider is Facebook
		public FacebookUserObject Facebook { get; set; }
		//Set this if provider is Google
		public GoogleUserObject Google { get; set; }
	}
}
