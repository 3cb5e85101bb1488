/*
 * Exercises the user-group and role repositories against the test database. Groups are saved under
 * parents and read back as a tree rooted at id 0, and users are added to and removed from groups.
 * A user's memberships are saved one branch at a time, and roles are created, given directly or
 * through a group, and deleted. Each test makes its own uniquely named users and roles, so tests
 * don't rely on each other's data.
 */
using System;
using System.Linq;
using Rentara.Domain;
using Rentara.Repository;
using Xunit;

namespace Enterprise.Tests
{
    public class GroupAndRoleRepositoryTests
    {
        public GroupAndRoleRepositoryTests()
        {
            TestDatabase.UseRequest();
        }

        private static NBUserGroup NewGroup(string name, int parentId)
        {
            // Id -1 marks a new group; after Save the same object carries the id it was given,
            // which the tests then use as the parent of later groups.
            NBUserGroup group = new NBUserGroup { Id = -1, Name = name, Description = "", ParentId = parentId, Type = new NBUserGroupType(1, "Group") };
            NBUserGroupRepository.Current.Save(group);
            return group;
        }

        private static NBUser NewUser()
        {
            // Ten hex characters of a GUID keep logins unique across runs; FindUsersInRole later
            // searches by the first six.
            string login = "u" + Guid.NewGuid().ToString("N").Substring(0, 10);
            return NBUserRepository.Current.CreateUser(login, "pw", null, null, null, false);
        }

        [Fact]
        public void GroupTreeIsBuiltAndUsersAreAddedAndRemoved()
        {
            NBUserGroupRepository repo = NBUserGroupRepository.Current;
            NBUserGroup parent = NewGroup("Sales", 0);
            NBUserGroup child = NewGroup("Sales north", parent.Id);

            // The tree read back is expected to have the group with id 0 as its Root, with saved
            // groups reachable through Children.
            NBUserGroupList groups = repo.GetUserGroups(false);
            Assert.Equal(0, groups.Root.Id);
            NBUserGroup readParent = groups.Root.Children.GetGroup(parent.Id);
            Assert.NotNull(readParent);
            Assert.Contains(readParent.Children.Cast<NBUserGroup>(), g => g.Id == child.Id);

            NBUser user = NewUser();
            repo.AddUserToUserGroup(user.Id, child.Id);
            Assert.Contains(NBUserRepository.Current.GetUsersFromUserGroup(child.Id), u => u.Id == user.Id);

            NBUser read = NBUserRepository.Current.GetUser(user.Id, false);
            // A user read by GetUser has its groups loaded by SetUserGroups before they are
            // checked.
            repo.SetUserGroups(read);
            Assert.Contains(read.UserGroups, g => g.Id == child.Id);

            repo.RemoveUserFromGroup(user.Id, child.Id);
            Assert.DoesNotContain(NBUserRepository.Current.GetUsersFromUserGroup(child.Id), u => u.Id == user.Id);
        }

        [Fact]
        public void SavingBelowARootReplacesOnlyThatBranch()
        {
            NBUserGroupRepository repo = NBUserGroupRepository.Current;
            NBUserGroup a = NewGroup("A", 0);
            NBUserGroup a1 = NewGroup("A1", a.Id);
            NBUserGroup b = NewGroup("B", 0);

            NBUser user = NewUser();
            repo.AddUserToUserGroup(user.Id, a1.Id);
            repo.AddUserToUserGroup(user.Id, b.Id);

            // Saving the user with an empty group list below group a removes the membership inside
            // a's branch (a1) but leaves b, which lies outside it.
            user.UserGroups = new NBUserGroupList();
            repo.Save(user, a.Id);

            Assert.DoesNotContain(NBUserRepository.Current.GetUsersFromUserGroup(a1.Id), u => u.Id == user.Id);
            Assert.Contains(NBUserRepository.Current.GetUsersFromUserGroup(b.Id), u => u.Id == user.Id);
        }

        [Fact]
        public void NewGroupsSortLastAreForgottenWhenDeletedAndStartAnEmptyTable()
        {
            NBUserGroupRepository repo = NBUserGroupRepository.Current;
            NBUserGroup parent = NewGroup("Parent", 0);
            NewGroup("First", parent.Id);
            NewGroup("Second", parent.Id);
            // SortOrder 0 is given explicitly, yet the new group is expected to sort last among
            // its siblings, after First and Second.
            NBUserGroup last = new NBUserGroup { Id = -1, Name = "Last", Description = "", ParentId = parent.Id, SortOrder = 0, Type = new NBUserGroupType(1, "Group") };
            repo.Save(last);
            Assert.Equal("Last", repo.GetUserGroups(true).GetGroup(parent.Id).Children.Last().Name);

            repo.Delete(last);
            Assert.Null(repo.GetUserGroups(true).GetGroup(last.Id));

            // The table is copied aside and emptied to check that the first group saved into an
            // empty table gets id 0; finally restores every row and drops the copy even when the
            // assert fails.
            TestDatabase.Execute("CREATE TABLE kept_usergroups AS SELECT * FROM BASE_UserGroups; DELETE FROM BASE_UserGroups");
            try
            {
                NBUserGroup root = NewGroup("Root", -1);
                Assert.Equal(0, root.Id);
            }
            finally
            {
                TestDatabase.Execute("DELETE FROM BASE_UserGroups; INSERT INTO BASE_UserGroups SELECT * FROM kept_usergroups; DROP TABLE kept_usergroups");
            }
        }

        [Fact]
        public void RolesAreCreatedGivenAndTakenBack()
        {
            // The role provider repository and NBRoleRepository are expected to see the same roles
            // and memberships.
            string role = "role" + Guid.NewGuid().ToString("N").Substring(0, 8);
            NBUser user = NewUser();

            RoleproviderRepository.CreateRole(role);
            Assert.True(RoleproviderRepository.RoleExists(role));
            Assert.Contains(role, RoleproviderRepository.GetAllRoles());
            Assert.Contains(role, NBRoleRepository.Current.GetRoleNames());

            RoleproviderRepository.AddUsersToRoles(new[] { user.LoginName }, new[] { role });
            Assert.Contains(role, RoleproviderRepository.GetRolesForUser(user.LoginName));
            Assert.Contains(role, NBRoleRepository.Current.GetRolesForUser(user.LoginName));
            Assert.True(RoleproviderRepository.IsUserInRole(user.LoginName, role));
            // A search with the login's first six characters still returns the full login, so
            // FindUsersInRole matches a leading part of the name.
            Assert.Equal(new[] { user.LoginName }, RoleproviderRepository.FindUsersInRole(role, user.LoginName.Substring(0, 6)));

            // Deleting a role that still has a member is expected to throw with true as the second
            // argument. Once the member is removed, the same call returns true, and deleting a
            // role that no longer exists returns false.
            Assert.Throws<Exception>(() => RoleproviderRepository.DeleteRole(role, true));

            RoleproviderRepository.RemoveUsersFromRoles(new[] { user.LoginName }, new[] { role });
            Assert.DoesNotContain(role, RoleproviderRepository.GetRolesForUser(user.LoginName));
            Assert.True(RoleproviderRepository.DeleteRole(role, true));
            Assert.False(RoleproviderRepository.RoleExists(role));
            Assert.False(RoleproviderRepository.DeleteRole(role, false));
        }

        [Fact]
        public void ARoleOfAGroupIsARoleOfItsMembers()
        {
            string role = "grouprole" + Guid.NewGuid().ToString("N").Substring(0, 8);
            RoleproviderRepository.CreateRole(role);
            // The role is looked up as an NBRole so it can be attached to the group's Roles before
            // the group is saved.
            NBRole nbRole = NBRoleRepository.Current.GetRoles().GetRole(role);

            NBUserGroup group = new NBUserGroup { Id = -1, Name = "With role", Description = "", ParentId = 0, Type = new NBUserGroupType(1, "Group") };
            group.Roles.Add(nbRole);
            NBUserGroupRepository.Current.Save(group);

            NBUser user = NewUser();
            NBUserGroupRepository.Current.AddUserToUserGroup(user.Id, group.Id);

            // The user is given no role directly, so these checks pass only if members take on the
            // roles of their group.
            Assert.Contains(role, NBRoleRepository.Current.GetRolesForUser(user.LoginName));
            Assert.Contains(role, RoleproviderRepository.GetRolesForUser(user.LoginName));
            Assert.True(RoleproviderRepository.IsUserInRole(user.LoginName, role));
        }
    }
}
