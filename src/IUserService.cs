/*
 * User management over CustomUser: lookups by email, by Guid or as lists, listings of roles and
 * user roles, deck-number updates, account add, edit and delete, and email and password changes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZENRETIA2.Shared;

namespace InterfaceService.Services
{
    public interface IUserService
    {
        Task<CustomUser> GetSingleUserByEmail(string email);
        Task RemoveSingleUserByEmail(string email);
        Task<List<CustomUser>> GetListUserInAboutPage();
        /// <summary>
        /// Takes the user id as a string, while GetUserProfile takes a Guid.
        /// </summary>
        Task UpdateUserDeck(string userId,int number);
        Task<List<CustomUser>> GetAllUser(bool IsInclude);
        Task<List<GetRoles>> GetAllRole();
        Task<List<GetUserRoles>> GetUserRole();

        /// <summary>
        /// Both add methods return a string, unlike edit and delete, which return a bare Task.
        /// </summary>
        Task<string> AddCustomUser(CustomUser CustomUser);
        Task<string> AddShopCustomUser(CustomUser CustomUser);
        Task EditCustomUser(CustomUser CustomUser);
        Task DeleteCustomUser(CustomUser CustomUser);
        Task ChangeUserEmail(CustomUser CustomUser);

        /// <summary>
        /// A password change returns a GetPostModel, so its outcome comes back in that model, not
        /// only as an exception.
        /// </summary>
        Task<GetPostModel> ChangeUserPassword(CustomUser CustomUser);
        Task<CustomUserProfile> GetUserProfile(Guid userId);
    }
}
