/*
 * A text position made of a column and a line, with value equality and an ordering that compares
 * lines first, then columns.
 */
using System;

namespace Zalnovel.Model
{
	public struct Place : IEquatable<Place>
	{
		public int Column;
		public int Line;

		public Place(int iChar, int iLine)
		{
			Column = iChar;
			Line = iLine;
		}

		// This is useful for converting between editor deltas and a Place.
		public void Offset(int dx, int dy)
		{
			Column += dx;
			Line += dy;
		}

		public bool Equals(Place other)
		{
			return Column == other.Column && Line == other.Line;
		}

		public override bool Equals(object obj)
		{
			return obj is Place && Equals((Place)obj);
		}

		public override int GetHashCode()
		{
			// Equal places give equal hashes, as Equals requires.
			return Column.GetHashCode() ^ Line.GetHashCode();
		}

		public static bool operator !=(Place p1, Place p2)
		{
			return !p1.Equals(p2);
		}

		public static bool operator ==(Place p1, Place p2)
		{
			return p1.Equals(p2);
		}

		public static bool operator <(Place p1, Place p2)
		{
			return p1.Line < p2.Line || (p1.Line <= p2.Line && p1.Column < p2.Column);
		}

		public static bool operator <=(Place p1, Place p2)
		{
			return p1.Equals(p2) || (p1.Line < p2.Line || (p1.Line <= p2.Line && p1.Column < p2.Column));
		}

		public static bool operator >(Place p1, Place p2)
		{
			return p1.Line > p2.Line || (p1.Line >= p2.Line && p1.Column > p2.Column);
		}

		public static bool operator >=(Place p1, Place p2)
		{
			return p1.Equals(p2) || (p1.Line > p2.Line || (p1.Line >= p2.Line && p1.Column > p2.Column));
		}

		public static Place Empty => new Place();

		public override string ToString()
		{
			return "(" + Column + "," + Line + ")";
		}
	}
}
