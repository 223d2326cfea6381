/*
 * Pair.Create and Pair.CreateCC build the two generic containers, with their types inferred from
 * the arguments. Pair<A,B> holds two readonly values and compares and hashes by both of them.
 * CompareContainer keeps the same storage but compares, hashes and prints by Left alone, so two
 * containers with equal Left are equal whatever their Right.
 */
using System;

namespace LumosLIB.Tools
{
	public static class Pair
	{
		public static Pair<T, V> Create<T, V>(T left, V right)
		{
			return new Pair<T, V>(left, right);
		}

		public static CompareContainer<T, V> CreateCC<T, V>(T left,V right)
		{
			return new CompareContainer<T, V>(left, right);
		}
	}

	[Serializable]
	public class Pair<A, B>
	{
		public readonly A Left;
		public readonly B Right;

		protected Pair() { }

		public Pair(A left, B right)
		{
			Left = left;
			Right = right;
		}

		/// <summary>
		/// The hash is Left's hash plus 17 times Right's, and a null adds 0. Example: hashes 3 and
		/// 2 give 37.
		/// </summary>
		public override int GetHashCode()
		{
			int hash = 0;
			if (Left != null)
				hash += Left.GetHashCode();

			if (Right != null)
				hash += Right.GetHashCode() * 17;

			return hash;
		}

		public override bool Equals(object obj)
		{
			var other = obj as Pair<A, B>;

			if (other != null)
				return Equals(Left, other.Left) && Equals(Right, other.Right);
			else
				return false;
		}

		public override string ToString()
		{
			string leftStr = Left == null ? "null" : Left.ToString();
			string rightStr = Right == null ? "null" : Right.ToString();
			return "[" + leftStr + ", " + rightStr + "]";
		}
	}

	[Serializable]
	public class CompareContainer<A, B> : Pair<A, B>
	{
		protected CompareContainer() { }

		public CompareContainer(A left, B right) : base(left, right) { }

		public override int GetHashCode()
		{
			if (Left == null)
				return 0;
			else
				return Left.GetHashCode();
		}

		/// <summary>
		/// Equality requires the other object to be a CompareContainer&lt;A,B&gt;, so a plain Pair
		/// is never equal to one.
		/// </summary>
		public override bool Equals(object obj)
		{
			var other = obj as CompareContainer<A, B>;

			if (other == null)
				return false;
			else
				return Equals(Left, other.Left);
		}

		public override string ToString()
		{
			if (Left == null)
				return string.Empty;
			else
				return Left.ToString();
		}
	}
}
