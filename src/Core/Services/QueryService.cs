using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DORVIREN.MINDAMating.Core.Domain;
using DORVIREN.MINDAMating.Core.Domain.Model;
using DORVIREN.MINDASuite.Core.Domain.Model;
using DORVIREN.MINDASuite.Core.Exceptions;
using DORVIREN.MINDASuite.Core.Utilities;
using SQLite;

namespace DORVIREN.MINDAMating.Core.Services
{
  public class QueryService : IQueryService
  {
    private SQLiteConnection _context;

    private const int BATCH_SIZE = 250;
    /// <summary>
    /// The lock is static, so every QueryService instance shares it and calls are serialised across
    /// all of them, not per connection.
    /// </summary>
    private static readonly object _lock = new object();

    public QueryService(SQLiteConnection context) { _context = context; }

    #region Herds

    public IEnumerable<Herd> GetAllHerds() { lock (_lock) { return _context.Table<Herd>().ToList(); } }

    /// <summary>
    /// Gets all herds from the database so they can be displayed in the menu, then gets all of the herds for animal events currently existing so the
    /// unsent animal event count can be shown if there are more events than there are current herds
    /// </summary>
    /// <returns></returns>
    public IEnumerable<MenuHerd> GetHerdsForMenu()
    {
      lock (_lock)
      {
        LogHelper.Info("MenuHerdsQuery", "Retrieving current herds");
        List<MenuHerd> orderedHerds = GetAllHerds().Select(x => new MenuHerd { Name = x.Name, CustomerName = x.CustomerName, AnimalGroupBPNumber = x.AnimalGroupBPNumber, IsEnabled = true })
                                                   .OrderBy(x => x.DisplayName)
                                                   .ToList();

        LogHelper.Info("MenuHerdsQuery", "Retrieving all herds with unsent events against them");
        // These are events with at least one cow not yet uploaded, and each event's
        // AssociatedCows holds only those cows.
        List<AnimalEvent> unsentEvents = GetUnsentEvents();

        List<MenuHerd> allMenuHerds = unsentEvents.GroupBy(x => x.AnimalGroupBPNumber)
                                                .Select(x => new MenuHerd
                                                             {
                                                               AnimalGroupBPNumber = x.Key,
                                                               Name = x.First().HerdName,
                                                               CustomerName = x.First().HerdCustomerName,
                                                               UnsentEventsCount = x.Sum(y => y.AssociatedCows.Count(z => z.Status != EventStatus.Uploaded))
                                                             })
                                                .Distinct()
                                                .ToList();
        LogHelper.Info("MenuHerdsQuery", "Inserting 'ghost' herds into list and setting UnsentEventsCount");
        // An event herd not in the stored herd list is appended after the sorted herds as a
        // disabled "ghost" entry, so pending events stay visible after their herd is removed;
        // ghost entries are not sorted by name.
        foreach (MenuHerd eventHerd in allMenuHerds)
        {
          MenuHerd foundHerd = orderedHerds.FirstOrDefault(x => x.AnimalGroupBPNumber == eventHerd.AnimalGroupBPNumber);
          if (foundHerd == null)
          {
            eventHerd.IsEnabled = false;
            orderedHerds.Add(eventHerd);
          }
          else { foundHerd.UnsentEventsCount = eventHerd.UnsentEventsCount; }
        }
        return orderedHerds;
      }
    }

    public Herd GetHerd(string animalGroupBPNumber) { lock (_lock) { return _context.Find<Herd>(animalGroupBPNumber); } }

    public void InsertAllHerds(IEnumerable<Herd> herds)
    {
      lock (_lock)
      {
        _context.RunInTransaction(() =>
                                  {
                                    foreach (Herd h in herds)
                                      _context.InsertOrReplace(h);
                                  });
      }
    }

    public void DeleteAllHerds() { lock (_lock) { _context.DeleteAll<Herd>(); } }

    #endregion

    #region Animals

    public Animal GetAnimal(int animalKey) { lock (_lock) { return _context.Get<Animal>(animalKey); } }

    public Animal GetAnimal(string animalGroupBPNumber, string birthId) { lock (_lock) { return _context.Table<Animal>().Where(x => x.BirthId == birthId && x.AnimalGroupBPNumber == animalGroupBPNumber).First(); } }

    public int? GetAnimalKey(string animalGroupBPNumber, int cowNumber)
    {
      lock (_lock)
      {
        int key = _context.ExecuteScalar<int>("select AnimalKey from Animal where ManagementNumber=? and AnimalGroupBPNumber=?", cowNumber, animalGroupBPNumber);
        // ExecuteScalar yields 0 when no row matches, so any key of zero or below is reported as
        // not found.
        return key <= 0 ? (int?) null : key;
      }
    }

    public int? GetAnimalKey(string animalGroupBPNumber, string birthId)
    {
      lock (_lock)
      {
        int key = _context.ExecuteScalar<int>("select AnimalKey from Animal where BirthId=? and AnimalGroupBPNumber=?", birthId, animalGroupBPNumber);
        return key <= 0 ? (int?) null : key;
      }
    }

    public bool AnimalsExistForHerd(string animalGroupBPNumber) { lock (_lock) { return _context.ExecuteScalar<int>("select count(*) from Animal where AnimalGroupBPNumber=?", animalGroupBPNumber) > 0; } }

    public bool AnimalExistsInHerd(int animalKey, string animalGroupBPNumber)
    {
      lock (_lock)
      {
        Animal animal = _context.Find<Animal>(animalKey);
        return animal != null && animal.AnimalGroupBPNumber == animalGroupBPNumber;
      }
    }

    public List<Animal> GetAnimals(string animalGroupBPNumber) { lock (_lock) { return _context.Table<Animal>().Where(x => x.AnimalGroupBPNumber == animalGroupBPNumber).ToList(); } }

    public List<Animal> GetBulls(string animalGroupBPNumber) { lock (_lock) { return _context.Table<Animal>().Where(x => x.AnimalGroupBPNumber == animalGroupBPNumber && x.IsMale).ToList(); } }

    public void DeleteAnimals(List<Animal> animals) { lock (_lock) { foreach (Animal animal in animals) { _context.Delete(animal); } } }

    /// <summary>
    /// Updates all animals in the database in bulk, as many at a time as is set by <see cref="BATCH_SIZE"/>
    /// </summary>
    /// <param name="animals"></param>
    public void UpdateAllAnimals(IEnumerable<Animal> animals, string animalGroupBPNumber)
    {
      // Each batch of 250 gets its own lock and transaction, so other queries can run between
      // batches, and a failure part way through leaves earlier batches committed.
      foreach (IEnumerable<Animal> batch in animals.Batch(BATCH_SIZE))
      {
        lock (_lock)
        {
          _context.RunInTransaction(() =>
                                    {
                                      // All animals of the herd are reloaded for each batch inside
                                      // the transaction, so the LastUsed value is read from what
                                      // is currently stored and not from a stale copy.
                                      List<Animal> allAnimals = _context.Table<Animal>().Where(x => x.AnimalGroupBPNumber == animalGroupBPNumber).ToList();
                                      foreach (Animal animal in batch)
                                      {
                                        Animal eventAnimal = allAnimals.FirstOrDefault(x => x.AnimalKey == animal.AnimalKey);
                                        // Incoming animal data never carries a local LastUsed, so
                                        // the stored value is copied over before the replace;
                                        // otherwise every bulk update would wipe the usage
                                        // history.
                                        if (eventAnimal != null) { animal.LastUsed = eventAnimal.LastUsed; }
                                        _context.InsertOrReplace(animal);
                                      }
                                    });
        }
      }
    }

    /// <summary>
    /// Set the last used value for the animal with the given key
    /// </summary>
    /// <param name="animalKey"></param>
    public void TrackAnimalUse(int animalKey)
    {
      lock (_lock)
      {
        Animal animal = _context.Get<Animal>(animalKey);
        // Get throws when the key is missing, so this check only guards a null result.
        if (animal != null)
        {
          animal.LastUsed = DateTime.Now;
          _context.InsertOrReplace(animal);
        }
      }
    }

    #endregion

    public void SetHoldingPenForHerd(string animalGroupBPNumber, int? numberOfEventsInPen)
    {
      lock (_lock)
      {
        Herd herd = GetHerd(animalGroupBPNumber);
        herd.EventsInHoldingPen = numberOfEventsInPen;
        _context.InsertOrReplace(herd);
      }
    }

    #region Events

    /// <summary>
    /// Find and return the event with the given ID
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public AnimalEvent GetEvent(Guid id)
    {
      lock (_lock)
      {
        AnimalEvent animalEvent = _context.Find<AnimalEvent>(id);
        if (animalEvent == null) return null;

        // Loaded separately because the cows live in their own table; the event row alone has an
        // empty cow list.
        animalEvent.AssociatedCows = _context.Table<AssociatedCow>().Where(c => c.AnimalEventID == animalEvent.Id).ToList();
        if (animalEvent.AssociatedCows == null)
          animalEvent.AssociatedCows = new List<AssociatedCow>();
        return animalEvent;
      }
    }

    /// <summary>
    /// Return the events for the given herd, ordering by most recent first
    /// </summary>
    /// <returns>Return all events recorded</returns>
    public List<AnimalEvent> GetEvents(string animalGroupBPNumber)
    {
      lock (_lock)
      {
        // ToList forces eager evaluation to avoid having to reopen the connection.
        List<AnimalEvent> events = _context.Table<AnimalEvent>().Where(x => x.AnimalGroupBPNumber == animalGroupBPNumber).OrderByDescending(x => x.EventDate).OrderByDescending(x => x.CreatedDate).ToList();

        //get the cow list for each event
        foreach (AnimalEvent ev in events)
        {
          ev.AssociatedCows = _context.Table<AssociatedCow>().Where(c => c.AnimalEventID == ev.Id).ToList();
        }
        return events;
      }
    }


    public List<AnimalEvent> GetUnsentEvents()
    {
      lock (_lock)
      {
        // ToList forces eager evaluation to avoid having to reopen the connection.
        List<AnimalEvent> events = _context.Table<AnimalEvent>().OrderByDescending(x => x.EventDate).OrderByDescending(x => x.CreatedDate).ToList();

        foreach (AnimalEvent ev in events) { ev.AssociatedCows = _context.Table<AssociatedCow>().Where(c => c.AnimalEventID == ev.Id && c.Status != EventStatus.Uploaded).ToList(); }

        // Events whose cows have all been uploaded drop out here, so an event counts as unsent as
        // long as it still has a cow that is not uploaded.
        events = events.Where(x => x.AssociatedCows.Any()).ToList();

        return events;
      }
    }

    /// <summary>
    /// Finds another event in the same herd with the same date, type, bull and semen batch as the given event.
    /// </summary>
    /// <param name="animalEvent"></param>
    /// <returns></returns>
    public AnimalEvent GetExistingEvent(AnimalEvent animalEvent)
    {
      lock (_lock)
      {
        //filter out one that matches the same date and type
        AnimalEvent existingEvent = _context.Table<AnimalEvent>().AsEnumerable().FirstOrDefault(x => x.Id != animalEvent.Id
                                                                                      && x.EventDate.Date == animalEvent.EventDate.Date
                                                                                      && x.EventType == animalEvent.EventType
                                                                                      && x.BullCode == animalEvent.BullCode
                                                                                      && x.BullDisplayId == animalEvent.BullDisplayId
                                                                                      && x.SemenBatchCode == animalEvent.SemenBatchCode
                                                                                      && x.AnimalGroupBPNumber == animalEvent.AnimalGroupBPNumber);
        if (existingEvent == null) return null;

        existingEvent.AssociatedCows = _context.Table<AssociatedCow>().Where(c => c.AnimalEventID == existingEvent.Id).ToList();
        return existingEvent;
      }
    }

    /// <summary>
    /// Finds the most recent event for the given animal that matches the given event type
    /// </summary>
    /// <param name="animalKey"></param>
    /// <param name="eventType"></param>
    /// <returns></returns>
    public AnimalEvent GetExistingEventForAnimalKey(int animalKey, EventType eventType)
    {
      lock (_lock)
      {
        // Cows come back in table order, not by date, so the first event of the requested type in
        // that order is returned.
        List<AssociatedCow> cows = _context.Table<AssociatedCow>().Where(x => x.AnimalKey == animalKey).ToList();
        if (!cows.Any()) return null;
        foreach (AssociatedCow cow in cows)
        {
          // GetEvent takes the same lock again; this is allowed because the lock is reentrant for
          // the thread that already holds it.
          AnimalEvent existingEvent = GetEvent(cow.AnimalEventID);
          if (existingEvent != null && existingEvent.EventType == eventType) { return existingEvent; }
        }
        return null;
      }
    }

    /// <summary>
    /// Return a list of cows associated with the given event id
    /// </summary>
    /// <param name="animalEventId"></param>
    /// <returns></returns>
    public List<AssociatedCow> GetAssociatedCows(Guid animalEventId) { lock (_lock) { return _context.Table<AssociatedCow>().Where(x => x.AnimalEventID == animalEventId).ToList(); } }

    /// <summary>
    /// Update the given event without the associated cows
    /// Update or Insert the given animal event
    /// </summary>
    public void UpdateEvent(AnimalEvent animalEvent)
    {
      lock (_lock)
      {
        // insert or update
        _context.InsertOrReplace(animalEvent);
      }
    }

    /// <summary>
    /// Delete given event and cows associated with it.
    /// </summary>
    /// <param name="animalEvent">the event to delete</param>
    public void DeleteEvent(AnimalEvent animalEvent)
    {
      lock (_lock)
      {
        //delete child cows as well as AnimalEvent
        foreach (AssociatedCow cow in _context.Table<AssociatedCow>().Where(x => x.AnimalEventID == animalEvent.Id)) { _context.Delete<AssociatedCow>(cow.Id); }
        _context.Delete(animalEvent);
      }
    }

    /// <summary>
    /// Deletes all sent events with a created date before the given date.
    /// </summary>
    /// <param name="date"></param>
    public void DeleteSentEventsBeforeDate(DateTime date)
    {
      lock (_lock)
      {
        // Only the event's own status is checked, not its cows' statuses; the cutoff uses the
        // created date, not the event date.
        List<AnimalEvent> sentEvents = _context.Table<AnimalEvent>().Where(x => x.Status == EventStatus.Uploaded).Where(x => x.CreatedDate < date).ToList();

        // DeleteEvent is called on each event so their cows go too.
        foreach (AnimalEvent ev in sentEvents) { DeleteEvent(ev); }
      }
    }

    public void UpdateAssociatedCow(Guid eventID, int? animalKey, string animalDisplayId)
    {
      lock (_lock)
      {
        // animalKey.Value throws if the key is null, so callers must pass a key.
        _context.InsertOrReplace(new AssociatedCow { AnimalEventID = eventID, AnimalKey = animalKey.Value, AnimalDisplayID = animalDisplayId });
      }
    }

    public void UpdateAssociatedCow(AssociatedCow cow) { lock (_lock) { _context.InsertOrReplace(cow); } }

    public void DeleteAssociatedCow(AssociatedCow cow) { lock (_lock) { _context.Delete<AssociatedCow>(cow.Id); } }

    /// <summary>
    /// Unlike DeleteEvent, this removes only the event rows and leaves their associated cows in the
    /// table.
    /// </summary>
    public void DeletePartialEvents() { lock (_lock) { foreach (AnimalEvent animalEvent in _context.Table<AnimalEvent>().Where(x => x.Status == EventStatus.Partial).ToList()) { _context.Delete(animalEvent); } } }

    #endregion

    #region SemenBatches

    public SemenBatch GetSemenBatch(string batchCode) { lock (_lock) { return _context.Find<SemenBatch>(batchCode); } }

    /// <summary>
    /// Finds all not expired semen batches and returns them
    /// </summary>
    /// <returns></returns>
    public List<SemenBatch> GetSemenBatches()
    {
      lock (_lock)
      {
        DateTime expiredDate = DateTime.Now;
        // Expired batches are deleted as a side effect of reading, so every call prunes the table
        // before returning what is left; a batch expiring exactly now counts as expired.
        IEnumerable<SemenBatch> expiredBatches = _context.Table<SemenBatch>().Where(batch => batch.ExpiryDate <= expiredDate);
        foreach (SemenBatch batch in expiredBatches) { _context.Delete(batch); }

        return _context.Table<SemenBatch>().OrderByDescending(x => x.LastUsed).ToList();
      }
    }

    /// <summary>
    /// Creates a new batch or updates an existing one's last used value
    /// </summary>
    /// <param name="batch"></param>
    public void UpdateSemenBatch(SemenBatch batch)
    {
      lock (_lock)
      {
        batch.LastUsed = DateTime.Now;
        SemenBatch existing = _context.Find<SemenBatch>(batch.BatchCode);
        if (existing != null)
        {
          // An existing batch keeps its stored expiry date; only its last used time and bull code
          // change, so re-adding a liquid batch does not extend its life.
          existing.LastUsed = DateTime.Now;
          existing.BullCode = batch.BullCode;
          _context.InsertOrReplace(existing);
        }
        else
        {
          // A liquid batch expires at midnight starting the fourth day after today, not four days
          // from now: one added today at 15:00 gets an expiry of today's date plus four at 00:00.
          // Every other batch gets DateTime.MaxValue, so GetSemenBatches never removes it.
          if (IsLiquid(batch.BatchCode)) { batch.ExpiryDate = DateTime.Now.AddDays(4).Date; }
          else { batch.ExpiryDate = DateTime.MaxValue; }
          batch.LastUsed = DateTime.Now;
          _context.InsertOrReplace(batch);
        }
      }
    }

    private bool IsLiquid(string code) { return Regex.IsMatch(code, MatingAppConstants.LiquidBatchFormat); }

    public void RemoveSemenBatch(SemenBatch batch) { lock (_lock) { _context.Delete<SemenBatch>(batch.BatchCode); } }

    #endregion
  }
}
