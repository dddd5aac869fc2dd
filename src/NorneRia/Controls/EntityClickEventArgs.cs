/*
 * Event data that carries one EntityAction, set by the constructor and read-only to other code.
 */
namespace NorneRia.Controls
{
	using System;

	public class EntityClickEventArgs : EventArgs
	{
		private EntityAction action;

		public EntityAction Action
		{
			get
			{
				return action;
			}
			private set
			{
				action = value;
			}
		}

		public EntityClickEventArgs(EntityAction action)
		{
			this.Action = action;
		}

	}


}
