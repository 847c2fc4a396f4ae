/*
 * Tree node contract in which each token holds a settable parent and a settable list of children.
 */
using System.Collections.Generic;

namespace BrilaRix.Model.Tia
{
    public interface IToken
    {
        IToken Parent { get; set; }

        List<IToken> Children { get; set; }
    }
}
