/*
 * Mail_MP derives from Mail_Base and keeps its no-op Process. Its GenerateHTML returns an empty
 * string, and neither status property is set here.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.CriptographyControl;
using EVDEFEN.Commons.Core.MailControl;
using EVDEFEN.Commons.Core.MailControl.Business;

namespace EVDEFEN.Commons.Core.MailControl.Business
{
    public class Mail_MP : Mail_Base
    {
        #region Constructors

        public Mail_MP()
        {
        }

        #endregion

        #region Public Methods

        public override string GenerateHTML()
        {
            return "";
        }

        #endregion
    }
}
