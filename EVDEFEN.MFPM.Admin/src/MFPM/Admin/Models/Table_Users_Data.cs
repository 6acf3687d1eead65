/*
 * Serializable user record tied to a client and a sub-client. It holds contact details, login
 * credentials, location strings, visibility flags and a profile id, plus SubClient and Profile
 * navigation objects and two flags derived from the login name.
 */
using System;

namespace EVDEFEN.MFPM.Admin.Models
{
  [Serializable]
  public class Table_Users_Data
  {
    public int           UserId               { get; set; }
    public int           ClientId             { get; set; }
    public int           SubClientId          { get; set; }
    public string        UserName             { get; set; }
    public string        Telefone             { get; set; }
    public string        Foto                 { get; set; }
    public string        UserMail             { get; set; }
    public string        UserLogin            { get; set; }
    public string        UserPassword         { get; set; }
    public string        Latitude             { get; set; }
    public string        Longitude            { get; set; }
    public string        Uuid                 { get; set; }
    /// <summary>
    /// These two flags are nullable, so null is a third state separate from false.
    /// </summary>
    public bool?          ViewSpecificSubClients { get; set; }
    public bool?          ViewSpecificPlaces     { get; set; }
    public bool          Tecnico              { get; set; }
    public int           ProfileId            { get; set; }

    // Navigation properties
    public Table_Login_SubClients SubClient  { get; set; }
    public Table_Users_Profiles   Profile    { get; set; }

    /// <summary>
    /// Creates empty SubClient and Profile objects so callers can read their members without a null
    /// check. The constructor does not fill them from SubClientId or ProfileId.
    /// </summary>
    public Table_Users_Data()
    {
	    SubClient = new Table_Login_SubClients();
	    Profile   = new Table_Users_Profiles();
    }

    // properties
    public bool IsMaster { get { return !string.IsNullOrEmpty(UserLogin) && UserLogin.ToLower().Trim() == "master"; } }
    /// <summary>
    /// Like IsMaster, this compares the lowercased, trimmed UserLogin, so " Demo " matches "demo".
    /// A null or empty login gives false.
    /// </summary>
    public bool IsDemo   { get { return !string.IsNullOrEmpty(UserLogin) && UserLogin.ToLower().Trim() == "demo";   } }
  }
}
