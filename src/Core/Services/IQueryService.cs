/*
 * Declares the local data-access contract for the mating app. It covers cached herds and their
 * menu entries, animals and bulls per herd, recorded animal events and their upload lifecycle,
 * semen batches, and the cows attached to each event. Herds and animals are addressed by the
 * herd's BP number, events by Guid, and animals either by key, birth id or cow number within a
 * herd.
 */
using System.Collections.Generic;
using DORVIREN.MINDASuite.Core.Services;
using DORVIREN.MINDAMating.Core.Domain.Model;
using DORVIREN.MINDASuite.Core.Domain.Model;
using System;

namespace DORVIREN.MINDAMating.Core.Services
{
    public interface IQueryService
    {
        IEnumerable<Herd> GetAllHerds();

        IEnumerable<MenuHerd> GetHerdsForMenu();

        void InsertAllHerds(IEnumerable<Herd> herds);

        void DeleteAllHerds();

        Herd GetHerd(string animalGroupBPNumber);

        Animal GetAnimal(int animalKey);

        Animal GetAnimal(string animalGroupBPNumber, string birthId);

        /// <summary>
        /// The nullable result lets a lookup by cow number report that no animal key was found in
        /// the herd.
        /// </summary>
        int? GetAnimalKey(string animalGroupBPNumber, int cowNumber);

        int? GetAnimalKey(string animalGroupBPNumber, string birthId);

		bool AnimalsExistForHerd(string animalGroupBPNumber);

		bool AnimalExistsInHerd(int animalKey, string animalGroupBPNumber);

        List<Animal> GetAnimals(string animalGroupBPNumber);

        List<Animal> GetBulls(string animalGroupBPNumber);

        void DeleteAnimals(List<Animal> animals);

        void UpdateAllAnimals(IEnumerable<Animal> animals, string animalGroupBPNumber);

		void TrackAnimalUse(int animalKey);

		AnimalEvent GetEvent(Guid id);

		List<AnimalEvent> GetEvents(string animalGroupBPNumber);

		List<AnimalEvent> GetUnsentEvents();

		AnimalEvent GetExistingEvent(AnimalEvent animalEvent);

		AnimalEvent GetExistingEventForAnimalKey(int animalKey, EventType eventType);

		void UpdateEvent(AnimalEvent animalEvent);

		void DeleteEvent(AnimalEvent animalEvent);

		void DeletePartialEvents();

 		void DeleteSentEventsBeforeDate(DateTime date);

		/// <summary>
		/// Takes the pending count as int?, the same shape IMindaMatingAPIService.GetPendingEvents
		/// returns, where null stands for the server reporting no pending events.
		/// </summary>
		void SetHoldingPenForHerd(string animalGroupBPNumber, int? pendingEvents);

		SemenBatch GetSemenBatch(string batchCode);
		List<SemenBatch> GetSemenBatches();
        void UpdateSemenBatch(SemenBatch batch);
        void RemoveSemenBatch(SemenBatch batch);

        /// <summary>
        /// Overload that updates a cow by its event id and animal fields, while the next overload
        /// takes the whole AssociatedCow.
        /// </summary>
        void UpdateAssociatedCow(Guid eventID, int? animalKey, string animalDisplayId);

        void UpdateAssociatedCow(AssociatedCow cow);

        void DeleteAssociatedCow(AssociatedCow cow);

        List<AssociatedCow> GetAssociatedCows(Guid eventId);
    }
}
