/*
 * Abstract base for mail kinds: each subclass must supply GenerateHTML, may override the no-op
 * Process, and may set the two status properties, which outside code can only read.
 */
using EVDEFEN.Commons.Core.EnumsControl;

namespace EVDEFEN.Commons.Core.MailControl.Business
{
    public abstract class Mail_Base
    {
        #region Constructors

        protected Mail_Base()
        {
        }

        #endregion

        #region Public Properties

        public Enum_ForwardedMailStatus Result_Low_Mail { get; protected set; }
        public Enum_ForwardedMailStatus MailBy_Result_Empty_Mail { get; protected set; }

        #endregion

        #region Public Methods

        public abstract string GenerateHTML();
        public virtual void Process()
        {
            return;
        }

        #endregion
    }
}
