/*
 * Looks up menus by gameplay and hot menus by slug as MenuSelectionV2; the full listing and the
 * add, edit and delete members use MenuSelection.
 */
using ZENRETIA2.Shared;
using ZENRETIA2.Shared.gRPCService;

namespace InterfaceService.Services;

public interface IMenuService
{
    Task<List<MenuSelectionV2>?> GetMenuByGameplaySlug(string slug);
    Task<List<MenuSelectionV2>?> GetHotMenu(string slug);
    Task<List<MenuSelection>?> GetAllMenu(bool IsIncludeGameplay);
    Task AddMenuSelection(MenuSelection MenuSelection);
    Task EditMenuSelection(MenuSelection MenuSelection);
    Task DeleteMenuSelection(MenuSelection MenuSelection);
}
