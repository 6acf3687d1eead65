/*
 * Serializable record for a login client: its display and login names, posted and physical paths
 * for its login and top images, and totals of its sub-clients, places and printers.
 */
using System;

namespace EVDEFEN.MFPM.Admin.Models
{
	[Serializable]
	public class Table_Login_Clients
	{
		public int    ClientId              { get; set; }
		public string DisplayName           { get; set; }
		public string LoginName             { get; set; }
		public string LoginImage_Posted     { get; set; }
		public string LoginImage_Physical   { get; set; }
		public string TopImage_Posted       { get; set; }
		public string TopImage_Physical     { get; set; }
		public int    Number_TotalSubClients { get; set; }
		public int    Number_TotalPlaces     { get; set; }
		public int    Number_TotalPrinters   { get; set; }
	}
}
