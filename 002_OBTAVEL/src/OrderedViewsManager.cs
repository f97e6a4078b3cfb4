using System;

namespace OBTAVEL
{
	public static class OrderedViewsManager
	{
		/// <summary>
		/// Circular doubly linked list sorted by order; last holds the highest order and last.next
		/// wraps to the lowest.
		/// </summary>
		internal static ViewNode last;

		public static ViewNode first
		{
			get
			{
				return last != null ? last.next : null;
			}
		}

		private static bool global_visible = true;

		public static void SetVisibility(bool visible)
		{
			if(global_visible == visible)
				return;

			global_visible = visible;
			Refresh();
		}

		public static bool IsVisibilityAny()
		{
			return global_visible && last != null;
		}

		/// <summary>
		/// Возвращает порядок, который будет иметь следующий view при добавлении.
		/// </summary>
		public static int GetNextOrder()
		{
			var view = last;
			if(view == null)
				return 1;
			return view.order + 1;
		}

		/// <summary>
		/// Добавляет элемент в список и обновляет все visibility.
		/// При указании order==-1 - элемент получает порядок 1, order==0 - следующий в очереди, order>0 - в соответствии с порядком.
		/// </summary>
		public static void AddView(this IOrderedView view, int order = 0)
		{
			if(view == null)
				return;
			
            var current = last;
			if(current == null)
			{
				last = new ViewNode(view, order != 0 && order != -1 ? order : 1);
				last.next = last;
				last.prev = last;
				Refresh();
			}
			else
			{
				ViewNode closest = null;
				if(order == -1)
					order = 1; // Обработка order == -1
				else if(order == 0)
					order = current.order + 1; // Индивидуальная обработка случая order == 0 - добавление последним

				// Walks from highest order down; closest becomes the first node whose order is at
				// or below the new one, so equal orders insert after existing ones.
				while(current != null)
				{
					if(current.value.Equals(view))
					{
						// A view already in the list is not added again and keeps its old order.
						return;
					}

                    if(closest == null && order >= current.order)
					{
						closest = current;
                    }
					current = current.Previous;
				}

				if(closest == null)
				{
					// Every node has a higher order, so the new view becomes the lowest.
					closest = first.InsertBefore(view, order); // самый низкий приоритет - имеет порядок слоя, но добавляется первым
				}
				else
				{
					closest = closest.InsertAfter(view, order);
				}

				// A new top node needs the full refresh; otherwise only the new node is hidden.
				if(closest == last) // после вставки порядок не изменился, нужно всего лишь обновить visibility элемента
				{
					Refresh(true);
				}
				else
				{
					closest.TryVisibilityChange(false);
				}
            }
		}

		/// <summary>
		/// Удаляет элемент из списка.
		/// </summary>
		public static void RemoveView(this IOrderedView view)
		{
			ViewNode current = last;
			while(current != null)
			{
				if(current.value.Equals(view))
				{
					current.Delete();
					return;
				}
				current = current.Previous;
			}
		}

		/// <summary>
		/// Обновляет visibility всех элементов в списке.
		/// Рекомендуемый порядок элементов в слое (order): 0-999.
		/// </summary>
		public static void Refresh(bool simple = false)
		{
			var current = last;
			if(current == null)
				return;
			
			// Only nodes sharing the highest order are shown; all others are hidden.
			int frontOrder = current.order; // самый верхний слой focus view
			bool hasReactiveLower = false;

			do
			{
				bool visibility = global_visible && current.order == frontOrder;

				if(!current.TryVisibilityChange(visibility))
				{
					// A failing view deletes itself, and Delete already runs a refresh, so this
					// pass stops.
					return;
				}
				// In simple mode the walk stops at the first hidden node below the order hidden
				// first, assuming the rest were already hidden.
				if(simple && global_visible && !visibility)
				{
					if(hasReactiveLower && current.order != current.next.order)
						return;
					hasReactiveLower = true;
				}
				current = current.Previous;
			}
			while(current != null);
		}

		public sealed class ViewNode
		{
			public readonly int order;
			public readonly IOrderedView value;

			internal ViewNode
			(
				IOrderedView value, int order
			)
			{
				this.value = value;
				this.order = order;
			}

			// Первый следующий элемент или null (связный список)
			public ViewNode Next
			{
				get
				{
					// Stops at last, so walking Next from first does not wrap around the ring.
					return this == last ? null : next;
				}
			}

			// Первый предыдущий элемент или null (связный список)
			public ViewNode Previous
			{
				get
				{
					// Returns null once the step would wrap back to last, ending backward walks at
					// the lowest node.
					return prev != last ? prev : null;
				}
			}

			internal ViewNode prev;
			internal ViewNode next;

			internal ViewNode InsertBefore(IOrderedView value, int order)
			{
				ViewNode result = new ViewNode(value, order)
				{
					prev = prev,
					next = this
				};
                prev.next = result;
				prev = result;
				return result;
			}

			internal ViewNode InsertAfter(IOrderedView value, int order)
			{
				ViewNode result = new ViewNode (value, order)
				{
					prev = this,
					next = next
				};
                next.prev = result;
				next = result;
				// Inserting after the top node makes the new node the top.
				if(last == this)
					last = result;
				return result;
			}

			//ВНИМАНИЕ: Используем internal для всех методов, которые будут дерегистрировать view
			internal bool TryVisibilityChange(bool visible)
			{
				try
				{
					value.OnVisibilityChanged(visible);
				}
				catch (Exception e)
				{
					Utils.LogException(e, "Ordered View");
					// A view that throws on visibility change is removed so it cannot fail again.
					Delete();
					return false;
				}
				return true;
			}

			internal void Delete()
			{
				// A node linked to itself is the only element; removing it empties the list.
				if(prev == this)
				{
					last = null;
					return;
				}

				next.prev = prev;
				prev.next = next;

				if(last == this)
					last = prev;
				
				Refresh(true);
			}
		}
	}
}
