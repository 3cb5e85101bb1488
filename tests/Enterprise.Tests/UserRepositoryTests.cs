/*
 * Exercises NBUserRepository and NBUserRepositoryNew directly against the test database, without
 * the site. The first test follows one user from creation to removal, each step checked by the
 * next. The second checks that a login name can't be created twice.
 */
using System;
using Rentara.Domain;
using Rentara.Domain.Exceptions;
using Rentara.Repository;
using Xunit;

namespace Enterprise.Tests
{
    public class UserRepositoryTests
    {
        public UserRepositoryTests()
        {
            TestDatabase.UseRequest();
        }

        [Fact]
        public void CreateFindValidateChangePasswordInactivateDelete()
        {
            // A random suffix keeps the login name unused by earlier runs.
            string login = "anna" + Guid.NewGuid().ToString("N").Substring(0, 8);
            NBUserRepository repo = NBUserRepository.Current;

            NBUser user = repo.CreateUser(login, "secret1", login + "@example.org", null, null, false);
            Assert.True(user.Id > 0);
            Assert.True(repo.ValidateUser(login, "secret1"));

            NBUser read = repo.GetUser(login);
            read.FirstName = "Anna";
            read.LastName = "Berg";
            // The save is read back at once, so the changed first name must come from the
            // database.
            repo.Save(read, false, true, true, true);
            read = repo.GetUser(login);
            Assert.Equal("Anna", read.FirstName);
            Assert.Equal(user.Id, repo.GetUserIdFromUserName(login));
            Assert.Contains(repo.FindUsers(login, false), u => u.Id == user.Id);

            NBUserRepositoryNew repoNew = new NBUserRepositoryNew();
            Assert.True(repoNew.ValidateUser(login, "secret1", false));
            string hash = (string)TestDatabase.Scalar("SELECT userPassWord FROM BASE_Users WHERE userLoginName = '" + login + "'");
            // The stored userPassWord value, sent with an MD5: prefix, must not be accepted as if
            // it were the password.
            Assert.False(repoNew.ValidateUser(login, "MD5:" + hash, false));

            Assert.True(repo.ChangePassword(login, "secret1", "secret2"));
            Assert.True(repo.ValidateUser(login, "secret2"));
            Assert.False(repo.ValidateUser(login, "secret1"));

            // Inactivate refuses the login and hides the user from FindUsers. RemoveFromDb then
            // leaves nothing, and GetUser returns null.
            repo.Delete(read, NBUserRepository.UserDeleteMode.Inactivate);
            Assert.False(repo.ValidateUser(login, "secret2"));
            Assert.DoesNotContain(repo.FindUsers(login, false), u => u.Id == user.Id);

            repo.Delete(read, NBUserRepository.UserDeleteMode.RemoveFromDb);
            Assert.Null(repo.GetUser(login));
        }

        [Fact]
        public void DuplicateLoginNameIsRefused()
        {
            string login = "dup" + Guid.NewGuid().ToString("N").Substring(0, 8);
            NBUserRepository.Current.CreateUser(login, "pw", null, null, null, false);
            // Creating the same login name a second time throws NBUsernameAlreadyExists.
            Assert.Throws<NBUsernameAlreadyExists>(() => NBUserRepository.Current.CreateUser(login, "pw", null, null, null, false));
        }
    }
}
