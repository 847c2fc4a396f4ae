/*
 * An inclusive range of integers: Range(3, 5) contains 3, 4 and 5, and a range whose start is
 * above its end contains nothing.
 */
namespace BrilaRix.PrintDoc
{
    public struct Range
    {
        public Range(int begin, int end)
        {
            _begin = begin;
            _end = end;
        }

        public bool IsInRange(int value)
        {
            return value >= _begin &&  value <= _end;
        }

        private readonly int _begin;
        private readonly int _end;

    }
}
