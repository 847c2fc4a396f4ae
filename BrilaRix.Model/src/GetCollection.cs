/*
 * Parameterless producer of a sequence; out T lets a producer of a derived type stand in.
 */
using System.Collections.Generic;

namespace BrilaRix.Model
{
	public delegate IEnumerable<T> GetCollection<out T>();
}
