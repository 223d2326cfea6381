/*
 * Decides whether two fanning operator strings are opposites by trimming both and looking them up,
 * in either order, in a fixed table of operator pairs.
 */
using System.Collections.Generic;
using System.Linq;

using LumosLIB.Tools;

namespace LumosLIB.Kernel.Scene.Fanning {

    public static class FanningOperatorConstants {

        public static bool IsOppositeOf(string op1, string op2) {
            if (op1 == null) throw new System.ArgumentNullException(nameof(op1));
            if (op2 == null) throw new System.ArgumentNullException(nameof(op2));
            op1 = op1.Trim();
            op2 = op2.Trim();
            // After trimming, " < " and "<" are identical and never opposite; the lookup below
            // accepts a table pair either way round, so ">" with "<" gives true.
            if (op1 == op2) return false;
            Pair<string, string> pair = PAIRS.FirstOrDefault(c => c.Left == op1 && c.Right == op2) ?? PAIRS.FirstOrDefault(c => c.Left == op2 && c.Right == op1);
            return pair != null;
        }

        private static readonly List<Pair<string, string>> PAIRS = new List<Pair<string, string>>() {
            Pair.Create<string, string>("<", ">"),
            Pair.Create<string, string>("<>", "><")
        };
    }
}
