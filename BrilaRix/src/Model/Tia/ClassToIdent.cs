/*
 * Associates an identifier number with lists of pattern descriptions and class descriptions.
 */
using System.Collections.Generic;

namespace BrilaRix.Model.Tia
{
	public class ClassToIdent
	{
		public int Identifier { get; set; }

        public IList<PatternInfo> Patterns { get; set; }

        public IList<ClassInfo> Classes { get; set; }
	}
}
