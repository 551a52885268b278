/*
 * Holds a value and invokes OnChanged with the new value whenever it is assigned through Value or
 * Set; the constructor stores its value without notifying.
 */
using System;

namespace AldeTra
{
	public class Observable<T>
	{
		public Action<T> OnChanged;
		private T value;

		public Observable(T value) 
		{
			this.value = value;
		}

		public T Value
		{
			get { return value; }
			set
			{
				this.value = value;

				if (OnChanged != null)
					OnChanged(value);
			}
		}

		public void Set(T value)
		{
			this.value = value;

			if (OnChanged != null)
				OnChanged(value);
		}
	}
}
