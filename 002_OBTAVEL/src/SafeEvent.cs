/*
 * Stands in for a multicast delegate of type T. Handlers are kept in a linked list with no
 * duplicates. Invoke calls each one through DynamicInvoke inside try/catch and logs failures, so
 * later handlers still run. The + and - operators and the bool conversion let a field that may be
 * null be used like an event (x += h, if (x)).
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace OBTAVEL
{
	// target - class for containing delegates
	public class SafeEvent<T>
	{
		LinkedList<Delegate> invocationList = new LinkedList<Delegate>();

		public SafeEvent() // emulate base delegate class rules - prohibition of non-delegate classes
		{
			// T is checked only at runtime; constructing with any non-delegate type throws
			// ArgumentException.
			if(!typeof(T).IsSubclassOf(typeof(Delegate)))
				throw new ArgumentException();
		}

		public SafeEvent(T call) : this()
		{
			Delegate eventCall = call as Delegate;
            if (eventCall != null)
				invocationList.AddLast(eventCall);
		}

		public void Invoke(params object[] args)
		{
			// A copy is walked, so a handler that removes itself or another does not cut the walk short.
			for(LinkedListNode<Delegate> node = CopyToList().First; node != null; node = node.Next)
			{
				if(node.Value != null)
				{
					try
					{
						// Exceptions thrown by the handler arrive wrapped in
						// TargetInvocationException, and args of the wrong count or type also
						// throw; both cases are logged and skipped.
						node.Value.DynamicInvoke(args);
					}
					catch(Exception except)
					{
						Utils.LogException(except, "SafeEvent");
					}
				}
			}
		}

        /// <summary>
        /// Calls events and erase all handlers from event list.
        /// Safe ot add new SafeEvents handlers during invocation.
        /// </summary>
        /// <param name="args"></param>
		public void InvokeAndClear(params object[] args)
		{
			var node = invocationList.First;
			if(node == null)
				return;
			
			// The list is swapped out before any call, so handlers added during invocation land in
			// the new list and survive the clear; e.g. a handler that resubscribes itself runs
			// again next time.
			var save_list = invocationList;
			invocationList = new LinkedList<Delegate>();
			
			do
			{
				if(node.Value != null)
				{
					try
					{
						node.Value.DynamicInvoke(args);
					}
					catch(Exception except)
					{
						Utils.LogException(except, "SafeEvent");
					}
				}
				node = node.Next;
			}
			while(node != null);
			save_list.Clear();
		}

		public void Clear()
		{
			invocationList.Clear();
		}

		public int Count
		{
			get { return invocationList.Count; }
		}

		public void Add(T call)
		{
			Delegate eventCall = call as Delegate;
			// Adding the same delegate twice is ignored, whereas a normal delegate would then be
			// called twice.
			if(eventCall != null && !invocationList.Contains(eventCall))
				invocationList.AddLast(eventCall);
		}

		public void Remove(T call)
		{
			invocationList.Remove(call as Delegate);
		}

		public LinkedList<Delegate> CopyToList()
		{
			return new LinkedList<Delegate>(invocationList);
		}

		public Delegate[] GetInvocationList()
		{
			Delegate[] delegates = new Delegate[invocationList.Count];
			invocationList.CopyTo(delegates, 0);
			return delegates;
		}

		#region implicit cast operators and simmulate delegate class
		public static SafeEvent<T> operator + (SafeEvent<T> handler, T call)
        {
            if (call == null) return handler;
            if (handler == null)
            {
				handler = new SafeEvent<T>();
            }
			handler.Add(call);
            return handler;
        }

		public static SafeEvent<T> operator - (SafeEvent<T> handler, T call)
		{
			if (handler != null)
				handler.Remove(call);
			return handler;
		}

		public static implicit operator SafeEvent<T>(T call)
        {
            return new SafeEvent<T>(call);
        }

		public static implicit operator bool(SafeEvent<T> handler)
		{
			return handler != null && handler.invocationList.First != null;
		}
		#endregion
	}
}
