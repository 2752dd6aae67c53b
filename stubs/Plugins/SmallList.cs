// Stand-in for the EnhancedScroller asset's EnhancedUI.SmallList<T> (a growable array with a public Count).
namespace EnhancedUI
{
	public class SmallList<T>
	{
		public T[] data = new T[4];
		public int Count = 0;

		public T this[int i]
		{
			get { return data[i]; }
		}

		public void Add(T item)
		{
			if (Count == data.Length) System.Array.Resize(ref data, data.Length * 2);
			data[Count++] = item;
		}

		public void Clear()
		{
			System.Array.Clear(data, 0, Count);
			Count = 0;
		}
	}
}
