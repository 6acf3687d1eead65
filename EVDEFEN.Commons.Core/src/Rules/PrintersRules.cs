/*
 * Classifies printer models by normalizing the model name and checking whether it contains any
 * entry of a fixed list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace EVDEFEN.Commons.Core.Rules
{
    public class PrintersRules
    {
        private List<string> OnlyPrinterList = new List<string>()
        {
            "SPC430"
            ,"ESTUDIO452"
        };

        private List<string> OnlyMonocromeList = new List<string>();

        /// <summary>
        /// Uppercases and drops spaces and hyphens, so "Estudio 452-A" becomes "ESTUDIO452A"; a
        /// null name throws on ToUpper.
        /// </summary>
        private string PrepareName(string orign)
        {
            string modelName = orign.ToUpper().Replace(" ", "").Replace("-", "").Trim();

            return modelName;
        }

        public bool IsMonocrome(string modelName)
        {
            modelName = PrepareName(modelName);

            foreach (string s in OnlyMonocromeList)
            {
                if (modelName.Contains(s))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Matching is by substring: "ESTUDIO452A" contains "ESTUDIO452", so the result is false,
        /// and any model matching no entry counts as multifunctional.
        /// </summary>
        public bool IsMultifunctional(string modelName)
        {
            modelName = PrepareName(modelName);

            foreach (string s in OnlyPrinterList)
            {
                if (modelName.Contains(s))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
