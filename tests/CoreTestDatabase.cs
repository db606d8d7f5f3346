/*
 * Builds a throwaway SQLite database in its own temp folder, with a QueryService, in-memory
 * settings and an ApplicationState whose current herd is already stored. Dispose deletes it all.
 * Tests either go through Query or write rows directly through Connection, and AddAnimal and
 * AddEvent create rows for the current herd.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DORVIREN.MINDAMating.Core;
using DORVIREN.MINDAMating.Core.Domain.Model;
using DORVIREN.MINDAMating.Core.Services;
using DORVIREN.MINDASuite.Core.Domain.Model;
using DORVIREN.MINDASuite.Core.Services;
using SQLite;

namespace DORVIREN.MINDAMating.Tests
{
	/// <summary>
	/// A real SQLite file in a temp folder with the app's tables, its QueryService, settings and
	/// state, and the herd BP1 ("BCD", "Smith") as the current herd.
	/// </summary>
	public class CoreTestDatabase : IDisposable
	{
		/// <summary>
		/// CreateTempSubdirectory gives each instance a new folder, so no two instances share a
		/// database file.
		/// </summary>
		private readonly string _folder = Directory.CreateTempSubdirectory().FullName;
		public readonly SQLiteConnection Connection;
		public readonly QueryService Query;
		/// <summary>
		/// Settings are kept in a MemorySettingsService, and NoAnalytics discards analytics events.
		/// </summary>
		public readonly MatingApplicationSettings Settings = new MatingApplicationSettings(new MemorySettingsService(), new NoAnalytics());
		public readonly ApplicationState State;
		public readonly Herd Herd = new Herd { AnimalGroupBPNumber = "BP1", Name = "BCD", CustomerName = "Smith" };

		public CoreTestDatabase()
		{
			Connection = new SQLiteConnection(Path.Combine(_folder, "mating.db3"));
			// One table is created for each of the five model types the tests store.
			Connection.CreateTables<Herd, Animal, AnimalEvent, AssociatedCow, SemenBatch>();
			Query = new QueryService(Connection);
			// The herd is stored so that queries by BP1 find it, and it is also set as CurrentHerd
			// for the view models.
			Query.InsertAllHerds(new[] { Herd });
			State = new ApplicationState(Query, Settings) { CurrentHerd = Herd };
		}

		public Animal AddAnimal(int key, string birthId, bool isMale = false)
		{
			// The animal is written straight through the connection, with ManagementNumber set to
			// the key.
			Animal animal = new Animal { AnimalKey = key, AnimalGroupBPNumber = Herd.AnimalGroupBPNumber, BirthId = birthId, ManagementNumber = key, IsMale = isMale };
			Connection.Insert(animal);
			return animal;
		}

		/// <summary>
		/// Saves an event of the current herd with a cow for each key, uploaded when the event is.
		/// </summary>
		public AnimalEvent AddEvent(EventType type, DateTime date, EventStatus status, params int[] cowKeys)
		{
			AnimalEvent animalEvent = new AnimalEvent { Id = Guid.NewGuid(), CreatedDate = DateTime.Now, EventDate = date, EventType = type, Status = status,
				AnimalGroupBPNumber = Herd.AnimalGroupBPNumber, HerdName = Herd.Name, HerdCustomerName = Herd.CustomerName, AssociatedCows = new List<AssociatedCow>() };
			foreach (int key in cowKeys)
			{
				// A cow is Uploaded only when its event is. Otherwise it starts Partial, even
				// under a Complete event, so such cows count as unsent: with status Complete and
				// keys 1, 2, both cows are Partial.
				AssociatedCow cow = new AssociatedCow { Id = Guid.NewGuid(), AnimalEventID = animalEvent.Id, AnimalKey = key, AnimalDisplayID = key.ToString(), Warnings = string.Empty,
					Status = status == EventStatus.Uploaded ? EventStatus.Uploaded : EventStatus.Partial };
				Query.UpdateAssociatedCow(cow);
				animalEvent.AssociatedCows.Add(cow);
			}
			// UpdateEvent saves the new event here, and tests call it again later to save changes
			// to the same event.
			Query.UpdateEvent(animalEvent);
			return animalEvent;
		}

		public void Dispose()
		{
			// Closing the connection first releases the database file before the folder is deleted
			// along with everything in it.
			Connection.Dispose();
			Directory.Delete(_folder, true);
		}

		/// <summary>
		/// Its TrackEvent does nothing, so analytics calls from the code under test have no effect.
		/// </summary>
		public class NoAnalytics : IAnalyticsService
		{
			public void TrackEvent(string category, string userId, string herd, string action, string label) { }
		}
	}
}
