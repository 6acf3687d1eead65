/*
 * A Mail_Base subclass whose GenerateHTML returns an empty string; Process stays the base no-op
 * and neither status property is assigned.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.MailControl;
using EVDEFEN.Commons.Core.MailControl.Business;

namespace EVDEFEN.Commons.Core.MailControl.Business
{
    public class Mail_Toner_Black : Mail_Base
    {
        #region Constructors

        public Mail_Toner_Black()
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
