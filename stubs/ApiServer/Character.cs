// Stand-in server, character area: api/Character (characters and skills), api/World,
// api/VideoGameplay, api/TranslateInstruction, and api/LeaderBoard, which ranks users by their
// stored decks.
using ZENRETIA2.Shared;

namespace ApiServer;

public static class CharacterArea
{
    public static void MapCharacter(this WebApplication app, Store store)
    {
        var api = app.MapGroup("api/Character");
        GameplayType Gameplay(int id) => store.Find<GameplayType>(g => g.Id == id);
        Character Full(Character c) => c.Copy().With(x => (x.World, x.GameplayType) = (store.Find<World>(w => w.Id == x.WorldId), Gameplay(x.GameplayTypeId)));
        api.MapPost("AddCharacter", (Character character) => store.Add(character));
        api.MapPost("EditCharacter", (Character character) => store.Edit(character));
        api.MapPost("DeleteCharacter", (Character character) => store.Delete(character));
        api.MapGet("GetAllCharacter/{isInclude:bool}", (bool isInclude) => store.Of<Character>().Select(Full).ToList());
        api.MapGet("GetCharacterByGameplayId/{id:int}", (int id) => store.Where<Character>(c => c.GameplayTypeId == id));
        api.MapGet("GetCharacterByGameplaySlug/{slug}", (string slug) => store.Where<Character>(c => store.IsGameplay(c.GameplayTypeId, slug)));
        api.MapGet("GetSearchCharacter/{name}", (string name) => store.Where<Character>(c => c.Name.Contains(name, StringComparison.OrdinalIgnoreCase)));
        api.MapGet("GetSingleCharacterByName/{name}", (string name) => store.Find<Character>(c => c.Name == name) is { } character ? Results.Ok(new CharacterDetailsModel { Character = Full(character), Skills = store.Where<CharacterSkill>(s => s.CharacterId == character.Id) }) : Results.NotFound());
        api.MapPost("AddCharacterSkill", (CharacterSkill skill) => store.Add(skill));
        api.MapPost("EditCharacterSkill", (CharacterSkill skill) => store.Edit(skill));
        api.MapPost("DeleteCharacterSkill", (CharacterSkill skill) => store.Delete(skill));
        api.MapPost("ReplaceCharacterSkillSingleWord", (ReplaceWordModel word) => store.Of<CharacterSkill>().ForEach(s => s.Content = s.Content?.Replace(word.OldWord, word.NewWord)));
        api.MapGet("GetAllCharacterSkill/{isInclude:bool}", (bool isInclude) => store.Of<CharacterSkill>());
        api.MapGet("GetCharacterSkillById/{id:int}", (int id) => store.Single<CharacterSkill>(s => s.Id == id));
        api.MapGet("GetSearchCharacterSkill/{name}", (string name) => store.Where<CharacterSkill>(s => s.Name.Contains(name, StringComparison.OrdinalIgnoreCase)));
        api.MapGet("GetCharacterSkillByGameplayId/{id:int}", (int id) => store.Where<CharacterSkill>(s => s.GameplayTypeId == id));
        api.MapGet("GetDistinctCharacterSkillByGameplayId/{id:int}", (int id) => store.Where<CharacterSkill>(s => s.GameplayTypeId == id && !s.IsNoSkill).DistinctBy(s => s.Name).ToList());
        api.MapGet("GetNoSkillCharacterSkillByGameplayId/{id:int}", (int id) => store.Single<CharacterSkill>(s => s.GameplayTypeId == id && s.IsNoSkill));
        api.MapGet("GetCharacterSkillPageByName/{name}", (string name) => store.Find<CharacterSkill>(s => s.Name == name) is { } skill ? Results.Ok(new SkillDetailsModel { CharacterSkill = skill, Characters = store.Where<Character>(c => store.Find<CharacterSkill>(s => s.Name == name && s.CharacterId == c.Id) != null) }) : Results.NotFound());

        var worlds = app.MapGroup("api/World");
        worlds.MapPost("AddWorld", (World world) => store.Add(world));
        worlds.MapPost("EditWorld", (World world) => store.Edit(world));
        worlds.MapPost("DeleteWorld", (World world) => store.Delete(world));
        worlds.MapGet("GetAllWorld/{isInclude:bool}", (bool isInclude) => store.Of<World>().Select(w => w.Copy().With(x => x.GameplayType = Gameplay(x.GameplayTypeId))).ToList());
        worlds.MapGet("GetWorldByGameplayId/{id:int}", (int id) => store.Where<World>(w => w.GameplayTypeId == id));

        var videos = app.MapGroup("api/VideoGameplay");
        List<VideoGameplay> Videos(string archetype, string gameplay) => store.Where<VideoGameplay>(v => v.Archetype == archetype && store.IsGameplay(v.GameplayTypeId, gameplay)).OrderByDescending(v => v.Id).ToList();
        videos.MapPost("AddVideoGameplay", (VideoGameplay video) => store.Add(video));
        videos.MapPost("EditVideoGameplay", (VideoGameplay video) => store.Edit(video));
        videos.MapPost("DeleteVideoGameplay", (VideoGameplay video) => store.Delete(video));
        videos.MapGet("GetAllVideoGameplay/{isInclude:bool}", (bool isInclude) => store.Of<VideoGameplay>());
        videos.MapGet("GetVideoGameplayByUserId/{userId}", (string userId) => store.Where<VideoGameplay>(v => v.CustomUserId == userId));
        // A deck page shows the newest three videos of its archetype; the video page shows all.
        videos.MapGet("GetVideoGameplayByArchetypeGameplay/{archetype}/{gameplay}", (string archetype, string gameplay) => Videos(archetype, gameplay).Take(3).ToList());
        videos.MapGet("GetAllVideoGameplayByArchetypeGameplay/{archetype}/{gameplay}", (string archetype, string gameplay) => Videos(archetype, gameplay));
        videos.MapGet("GetVideoGameplayByDeckId/{id:int}", (int id) => store.Where<VideoGameplay>(v => v.DeckId == id));

        var translate = app.MapGroup("api/TranslateInstruction");
        translate.MapPost("AddTranslateInstruction", (TranslateGuide guide) => store.Add(guide));
        translate.MapPost("EditTranslateInstruction", (TranslateGuide guide) => store.Edit(guide));
        translate.MapPost("DeleteTranslateInstruction", (TranslateGuide guide) => store.Delete(guide));
        translate.MapGet("GetAllTranslateInstruction", () => store.Of<TranslateGuide>());

        List<LeaderBoard> Ranking(Func<Deck, bool> match) => store.Where<Deck>(d => d.CustomUserId != null && match(d)).GroupBy(d => d.CustomUserId).Select(g => new LeaderBoard { CustomUserId = g.Key, Point = g.Count() }).OrderByDescending(l => l.Point).ToList();
        app.MapGet("api/LeaderBoard", () => Ranking(d => true));
        app.MapGet("api/LeaderBoard/{amount:int}", (int amount) => Ranking(d => true).Take(amount).ToList());
        app.MapGet("api/LeaderBoard/{gameplay}", (string gameplay) => Ranking(d => store.IsGameplay(d.GameplayTypeId, gameplay)));
    }
}
