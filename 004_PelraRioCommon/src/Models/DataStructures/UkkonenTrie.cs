using System.Collections.Generic;
using System.Linq;

namespace PelraRio.Common.Models.DataStructures
{
    /// <summary>
    /// Suffix tree over every key added, built online with Ukkonen's algorithm. Retrieve returns
    /// the values of all keys that contain the query anywhere, not just at their start. Queries
    /// shorter than the minimum suffix length return nothing.
    /// </summary>
    /// <remarks>
    /// The keys are held as one text in which each key is followed by a separator of its own, so
    /// that no suffix runs from one key into the next and every suffix ends at a leaf. Each leaf
    /// remembers where its suffix starts, which gives the key, and so the value, it belongs to.
    /// </remarks>
    public class UkkonenTrie<TValue> : ITrie<TValue>
    {
        private const int OpenEnd = int.MaxValue;

        private class Node
        {
            public readonly Dictionary<int, Node> Children = new Dictionary<int, Node>();
            public int Start;
            public int End;
            public Node SuffixLink;
            /// <summary>Length of the path from the root to the end of this node's edge.</summary>
            public int Depth;
            /// <summary>Where the suffix of a leaf starts in the text; -1 for inner nodes.</summary>
            public int SuffixStart = -1;
        }

        private readonly int _minSuffixLength;
        private readonly List<int> _text = new List<int>();
        private readonly List<int> _keyStarts = new List<int>();
        private readonly List<TValue> _values = new List<TValue>();
        private readonly Node _root = new Node();

        private Node _activeNode;
        private int _activeEdge;
        private int _activeLength;
        private int _remainder;

        public UkkonenTrie(int minSuffixLength = 0)
        {
            _minSuffixLength = minSuffixLength;
            _activeNode = _root;
        }

        public void Add(string key, TValue value)
        {
            _keyStarts.Add(_text.Count);
            _values.Add(value);

            foreach (var c in key ?? string.Empty)
                Extend(c);

            // The separator is negative and never equals a character or another separator.
            Extend(-_values.Count);
        }

        public IEnumerable<TValue> Retrieve(string query)
        {
            if (query == null || query.Length < _minSuffixLength || query.Length == 0)
                return Enumerable.Empty<TValue>();

            var node = _root;
            var matched = 0;
            while (matched < query.Length)
            {
                if (!node.Children.TryGetValue(query[matched], out var child))
                    return Enumerable.Empty<TValue>();

                var edgeEnd = EdgeEnd(child);
                for (var i = child.Start; i < edgeEnd && matched < query.Length; i++, matched++)
                {
                    if (_text[i] != query[matched])
                        return Enumerable.Empty<TValue>();
                }

                node = child;
            }

            var keyIndexes = new SortedSet<int>();
            var pending = new Stack<Node>();
            pending.Push(node);
            while (pending.Count > 0)
            {
                var current = pending.Pop();
                if (current.SuffixStart >= 0)
                    keyIndexes.Add(KeyIndexOf(current.SuffixStart));

                foreach (var child in current.Children.Values)
                    pending.Push(child);
            }

            return keyIndexes.Select(i => _values[i]).Distinct().ToList();
        }

        private int EdgeEnd(Node node) => node.End == OpenEnd ? _text.Count : node.End;

        private int KeyIndexOf(int position)
        {
            var index = _keyStarts.BinarySearch(position);
            return index >= 0 ? index : ~index - 1;
        }

        private void Extend(int symbol)
        {
            var position = _text.Count;
            _text.Add(symbol);
            _remainder++;
            Node lastNewNode = null;

            while (_remainder > 0)
            {
                if (_activeLength == 0)
                    _activeEdge = position;

                if (!_activeNode.Children.TryGetValue(_text[_activeEdge], out var next))
                {
                    _activeNode.Children[_text[_activeEdge]] = NewLeaf(position, _activeNode.Depth);
                    if (lastNewNode != null)
                    {
                        lastNewNode.SuffixLink = _activeNode;
                        lastNewNode = null;
                    }
                }
                else
                {
                    var edgeLength = (next.End == OpenEnd ? position + 1 : next.End) - next.Start;
                    if (_activeLength >= edgeLength)
                    {
                        // Walk down to the next node before looking at the symbol.
                        _activeEdge += edgeLength;
                        _activeLength -= edgeLength;
                        _activeNode = next;
                        continue;
                    }

                    if (_text[next.Start + _activeLength] == symbol)
                    {
                        // The suffix is already there: nothing more to add in this step.
                        if (lastNewNode != null && _activeNode != _root)
                            lastNewNode.SuffixLink = _activeNode;
                        _activeLength++;
                        break;
                    }

                    var split = new Node
                    {
                        Start = next.Start,
                        End = next.Start + _activeLength,
                        Depth = _activeNode.Depth + _activeLength,
                        SuffixLink = _root
                    };
                    _activeNode.Children[_text[_activeEdge]] = split;
                    split.Children[symbol] = NewLeaf(position, split.Depth);
                    next.Start += _activeLength;
                    split.Children[_text[next.Start]] = next;

                    if (lastNewNode != null)
                        lastNewNode.SuffixLink = split;
                    lastNewNode = split;
                }

                _remainder--;
                if (_activeNode == _root && _activeLength > 0)
                {
                    _activeLength--;
                    _activeEdge = position - _remainder + 1;
                }
                else if (_activeNode != _root)
                {
                    _activeNode = _activeNode.SuffixLink ?? _root;
                }
            }
        }

        private static Node NewLeaf(int position, int parentDepth) => new Node
        {
            Start = position,
            End = OpenEnd,
            SuffixStart = position - parentDepth
        };
    }
}
