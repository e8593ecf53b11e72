/*
 * Fixed-capacity circular buffer: Add appends until the buffer is full, then overwrites the oldest
 * element and advances m_first, so GetAt(0) reads the oldest kept value.
 */
using System.Collections.Generic;
using UnityEngine;

namespace game
{
	public class RingBuffer<T>
	{
		public RingBuffer(int capacity) { Initialize(capacity); }

		public int Count { get { return m_count; } }
		public int Capacity { get { return m_values.Length; } }
		
		public void Clear() 
		{
			m_first = 0;
			m_count = 0;
		}
		
		public void Add(T value)
		{
			if (m_count == m_values.Length)
			{
				// When full, the slot at m_first holds the oldest value; for example, with
				// capacity 3 holding a, b, c, adding d overwrites a and m_first becomes 1, so the
				// values read b, c, d.
				m_values[m_first] = value;
				m_first = (m_first + 1) % m_values.Length;
			}
			else
			{
				m_values[m_first + m_count] = value;
			}
			
			m_count = Mathf.Min(m_count + 1, m_values.Length);
		}

		public T GetAt(int index)
		{
			return m_values[(m_first + index) % m_values.Length];
		}

		public List<T> ToList()
		{
			List<T> values = new List<T>(m_count);
			for (int i = 0; i < m_count; i++)
			{
				values.Add(GetAt(i));
			}
			
			return values;
		}
		
		public void Set(List<T> values, int capacity)
		{
			Initialize(capacity);
			
			foreach (T value in values)
			{
				Add(value);
			}
		}
		
		void Initialize(int capacity)
		{
			m_values = new T[capacity];
			Clear ();
		}
		
		T[] m_values;
		int m_first;
		int m_count;
	}

} // namespace game
