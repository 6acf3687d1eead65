using EVDEFEN.Commons.Core.CriptographyControl;
using EVDEFEN.MFPM.Admin.Models;

namespace EVDEFEN.MFPM.Admin.DataBaseTables
{
    public class UserTable
    {
        public UserTable() { }

        public UserTable(Table_Users_Data mfpmUserData)
        {
            Id = mfpmUserData.UserId;
            SubClientId = mfpmUserData.SubClientId;
            Name = mfpmUserData.UserName;
            Password = Criptography.Instance().Encrypt(mfpmUserData.UserPassword);
            Email = mfpmUserData.UserMail;
            LoginName = mfpmUserData.UserLogin;
            Credentials =Criptography.Instance().Encrypt(mfpmUserData.ViewSpecificSubClients.ToString()+"&"+mfpmUserData.ViewSpecificPlaces.ToString() +"&"+Criptography.Instance().Encrypt(mfpmUserData.ClientId.ToString()) + "&" + Criptography.Instance().Encrypt(mfpmUserData.ProfileId.ToString())+"&"+ Name+"&"+ LoginName + "&" + Password + "&"+ SubClientId.ToString()+"");
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public string Password { get; set; }
        public int SubClientId { get; set; }
        public string Email { get; set; }
        public string LoginName { get; set; }
        public string Credentials { get; set; }

    }
}
