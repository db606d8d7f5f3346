/*
 * Carries a flag that reports whether animals were loaded with an event.
 */
using System;
	
namespace DORVIREN.MINDAMating.Core.Events
{
	public class AnimalsLoadedEventArgs : EventArgs
	{
		public AnimalsLoadedEventArgs( bool animalsLoaded )
		{
			AnimalsLoaded = animalsLoaded;
		}
		
		public bool AnimalsLoaded { get; private set; }
	}
}
