/*
 * Async statistics queries, all keyed by strings: card and skill statistics for an archetype and a
 * gameplay, card detail for one card name, and a card ranking for one gameplay.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ZENRETIA2.Shared;

namespace InterfaceService.Services
{
    public interface IStatisticsService
    {
        Task<List<StatisticsCard>> GetStatisticsCardByArchetypeGameplay(string Archetype, string Gameplay);
        Task<List<StatisticsCard>> GetStatisticsCardDetail(string CardName, string Gameplay);
        Task<List<CardStatisticRecord>> GetRankingCardByGameplay(string Gameplay);
        /// <summary>
        /// The skill query takes archetype and game where the card query takes Archetype and
        /// Gameplay, but both pairs are plain strings in the same order.
        /// </summary>
        Task<List<StatisticsSkill>> GetStatisticsSkillByArchetypeGameplay(string archetype, string game);
    }
}
