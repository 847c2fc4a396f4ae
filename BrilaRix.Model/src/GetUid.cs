/*
 * Delegate that maps an object of type T to its key of type K.
 */
namespace BrilaRix.Model
{
	public delegate K GetUid<K, T>(T obj);
}
