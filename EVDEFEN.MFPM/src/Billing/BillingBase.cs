using EVDEFEN.MFPM.PrintersControl.Printers;

namespace EVDEFEN.MFPM.Billing
{
    /// <summary>
    /// Classe base de um processo de bilhetagem. Responsáveis pelo
    // comportamento padrão das classes de processos de bilhetagem
    // para os diferentes fabricantes.
    /// </summary>
    public abstract class BillingBase
    {
        #region LockObjects

        /// <summary>
        /// Lock Object to Get Htmls Jobs
        /// </summary>
        public static object LockToshibaExtractJobsList = "LockToshibaExtractJobsList";


        /// <summary>
        /// Lock Object to Save Jobs into HTML_COLOR
        /// </summary>
        public static object LockToshibaSaveJobsList = "LockToshibaSaveJobsList";

        #endregion
    }
}
