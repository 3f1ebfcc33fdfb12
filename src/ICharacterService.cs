/*
 * Handles characters and their skills, found by gameplay id or slug, by name, by id or by search
 * text. Skill lists by gameplay come in plain and distinct forms, and
 * GetNoSkillCharacterSkillByGameplayId returns a single nullable CharacterSkill. Characters and
 * skills each have add, edit and delete members that take the whole entity, and skill text can be
 * rewritten through a ReplaceWordModel.
 */
using ZENRETIA2.Shared;

namespace InterfaceService.Services;

public interface ICharacterService
{
    Task<List<Character>?> GetCharacterByGameplayId(int id);
    Task<List<Character>?> GetCharacterByGameplaySlug(string slug);
    Task<List<CharacterSkill>?> GetCharacterSkillByGameplayId(int id);
    Task<List<CharacterSkill>?> GetDistinctCharacterSkillByGameplayId(int id);
    Task<CharacterSkill?> GetNoSkillCharacterSkillByGameplayId(int id);
    Task<List<Character>?> GetAllCharacter(bool IsIncludeWorldAndGameplay);
    Task<List<CharacterSkill>?> GetAllCharacterSkill(bool IsInclude);
    Task<List<CharacterSkill>?> GetSearchCharacterSkill(string name);
    Task<List<Character>?> GetSearchCharacter(string name);
    Task<CharacterDetailsModel?> GetSingleCharacterByName(string name);
    Task<SkillDetailsModel?> GetCharacterSkillPageByName(string name);
    Task<CharacterSkill?> GetCharacterSkillById(int Id);
    Task AddCharacter(Character Character);
    Task EditCharacter(Character Character);
    Task DeleteCharacter(Character Character);
    Task AddCharacterSkill(CharacterSkill CharacterSkill);
    Task EditCharacterSkill(CharacterSkill CharacterSkill);
    Task DeleteCharacterSkill(CharacterSkill CharacterSkill);
    Task ReplaceCharacterSkillSingleWord(ReplaceWordModel ReplaceWordModel);
}
