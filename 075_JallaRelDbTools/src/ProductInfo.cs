/*
 * Behaviourless struct of product strings (name, web, email, support, forum, order, feedback) and
 * two flags, Beta and Trial, each copy independent.
 */
namespace JallaRel.DbTools
{
	public struct ProductInfo
	{
		public string ProductName;
		public string WebAddressName;
		public string WebAddress;
		public string EmailName;
		public string Email;
		public string SupportName;
		public string Support;
		public string Forum;
		public string OrderName;
		public string Order;
		public string Feedback;
		public bool Beta;
		public bool Trial;
	}
}
