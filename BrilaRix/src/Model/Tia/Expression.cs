/*
 * A tree node that groups child tokens under an optional type string. Both constructors start
 * Children as an empty list, so a new Expression can be added to without a null check.
 */
using System;
using System.Collections.Generic;
namespace BrilaRix.Model.Tia
{
    public class Expression : IToken
    {
        #region Construct

        public Expression(string type)
        {
            this.Type = type;
            this.Children = new List<IToken>();
        }

        public Expression()
        {
            this.Children = new List<IToken>();
        }

        #endregion

        #region Properties

        public string Type { get; set; }

        /// <summary>
        /// Optional defaults to false, since neither constructor sets it.
        /// </summary>
        public bool Optional { get; set; }

        #endregion

        #region IToken Members

        public IToken Parent { get; set; }

        public List<IToken> Children { get; set; }

        #endregion
    }
}
