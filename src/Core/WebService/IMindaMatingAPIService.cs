/*
 * Extends the shared API contract with a herd animal download, a pending event count, and one
 * upload call per event kind, each reporting success as a bool.
 */
using System.Collections.Generic;
using DORVIREN.MINDAMating.Core.WebService.DTO;
using DORVIREN.MINDASuite.Core.WebService;

namespace DORVIREN.MINDAMating.Core.WebService
{
    public interface IMindaMatingAPIService : IMindaAPIService
    {
        IEnumerable<AnimalDTO> GetAnimals(string animalGroupBPNumber);

        int? GetPendingEvents(string animalGroupBPNumber);

        bool PutHeatEvent(HeatEventDTO heat);

        bool PutDIYMatingEvent(DIYMatingEventDTO diyMating);

        bool PutNaturalMatingEvent(NaturalMatingDTO naturalMating);
    }
}
