/*
 * Deferred drawing step ordered first by level and then by insertion index, so a SortedSet of
 * these runs lower levels first and keeps insertion order within a level.
 */
using System;

namespace BrilaRix.PrintDoc
{
    public class DrawAction : IComparable<DrawAction>
    {
        private readonly int _level;
        private readonly Action _action;
        private readonly int _index;

        public Action Action
        {
            get { return _action; }
        }

        public int Level
        {
            get { return _level; }
        }

        public int Index
        {
            get { return _index; }
        }


        public DrawAction(int level, int index, Action action)
        {
            _level = level;
            _index = index;
            _action = action;
        }

        /// <summary>
        /// Distinct indices stop two actions from comparing equal, which a SortedSet would treat as
        /// a duplicate and drop.
        /// </summary>
        public int CompareTo(DrawAction other)
        {
            var levelComparison = _level - other._level;
            if (levelComparison != 0)
            {
                return levelComparison;
            }

            return Index - other.Index;
        }
    }
}
