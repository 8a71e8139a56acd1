using System.Collections.Generic;

namespace TigerLoaderCoreUtils
{
    /// <summary>
    /// Holds the plus code rules of the last parsed script; each rule is one allowed plus code.
    /// </summary>
    public static class PlusCodeRuleManager
    {
        private static List<string> m_plusCodeRules = new List<string>();

        /// <summary>
        /// Replaces the rules with the given ones.
        /// </summary>
        /// <param name="rules">Plus code rules, e.g. "+A1".</param>
        public static void ParsePlusCodeRules(List<string> rules)
        {
            m_plusCodeRules = new List<string>();
            foreach (string rule in rules)
            {
                m_plusCodeRules.Add(rule.Trim());
            }
        }

        /// <summary>
        /// Allowed plus codes.
        /// </summary>
        public static List<string> PlusCodeRules
        {
            get
            {
                return m_plusCodeRules;
            }
        }
    }
}
