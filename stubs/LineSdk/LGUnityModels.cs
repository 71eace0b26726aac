// Stand-in for the LINE game SDK's data models (namespace LGUnity); plain: they only hold their values.
using System.Collections;
using UnityJson;

namespace LGUnity
{
	public class LGUnityRequestDataModel
	{
		public string serviceId { get; set; }
		public string transactionId { get; set; }
		public string request { get; set; }
	}

	public class LGUnityResponseModel
	{
		public int status { get; set; }
		public int command { get; set; }
		public string serviceId { get; set; }
		public string transactionId { get; set; }
		public JSONNode RstMsg { get; set; }
	}

	public class LGUnityProfileModel
	{
		public string mid { get; set; }
		public string displayName { get; set; }
		public string pictureUrl { get; set; }
		public string statusMessage { get; set; }
	}

	public class LGUnityFriendModel
	{
		public string mid { get; set; }
		public string displayName { get; set; }
		public string pictureUrl { get; set; }
	}

	public class LGUnityPurchaseModel
	{
		public string productID { get; set; }
		public string price { get; set; }
		public string currency { get; set; }
		public string location { get; set; }
		public string cpID { get; set; }
		public string reservationOrderID { get; set; }
	}

	public class LGUnityPurchaseProductsModel
	{
		public ArrayList productIds { get; set; }

		public string ToJson() { return LitJson.JsonMapper.ToJson(this); }
	}
}
