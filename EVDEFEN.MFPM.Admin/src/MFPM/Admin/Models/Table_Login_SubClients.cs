/*
 * Serializable record for a sub-client that belongs to a client through ClientId. It holds login
 * and display names, two alternative names, a database name, top image paths and a service level
 * value, and Client holds the parent record.
 */
using System;

namespace EVDEFEN.MFPM.Admin.Models
{
  [Serializable]
  public class Table_Login_SubClients
  {
    public int    SubClientId                      { get; set; }
    public int    ClientId                         { get; set; }
    public int    CidadeId                         { get; set; }
    public string LoginName                        { get; set; }
    public string DisplayName                      { get; set; }
    public string AlternativeName1                 { get; set; }
    public string AlternativeName2                 { get; set; }
    public string DataBaseName                     { get; set; }
    public string Identification                   { get; set; }
    public string TopImage_Posted                  { get; set; }
    public string TopImage_Physical                { get; set; }
    public int    ServiceLevelAgreement            { get; set; }

    // Navigation properties
    public Table_Login_Clients Client        { get; set; }

    /// <summary>
    /// Sets both ids to zero and the name and database strings to empty text instead of null.
    /// Identification, CidadeId, the image paths and Client keep their defaults.
    /// </summary>
    public Table_Login_SubClients()
    {
      ClientId = 0;
      SubClientId = 0;
      LoginName = string.Empty;
      DisplayName = string.Empty;
      AlternativeName1 = string.Empty;
      AlternativeName2 = string.Empty;
      DataBaseName = string.Empty;
    }
  }
}
