/*
 * Drives the user administration page Users.aspx over HTTP through SiteClient. It checks both the
 * returned HTML and what the repositories and the database hold afterward. Short random suffixes
 * make the test data unique, so rows left by earlier runs don't change hit counts. NamedUser
 * prepares a user with known names and Search posts the search form. One test calls
 * UserSearch.FindUsers on an in-memory list without the site.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using Rentara.Domain;
using Rentara.Repository;
using Rentara.Web.Controls;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The user controls of Rentara.Web on the example page Users.aspx, used over HTTP with their own postbacks.
    /// </summary>
    public class UserAdministrationPageTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets a fresh request context
        /// before it uses the repositories.
        /// </summary>
        public UserAdministrationPageTests()
        {
            TestDatabase.UseRequest();
        }

        private static NBUser NamedUser(string first, string last)
        {
            // The created user is read again by Id, and that copy is changed and saved. The
            // returned object therefore carries the Id and LoginName read back from the
            // repository.
            NBUser user = SiteClient.NewUser();
            NBUser read = NBUserRepository.Current.GetUser(user.Id, false);
            read.FirstName = first;
            read.LastName = last;
            read.DisplayName = first + " " + last;
            NBUserRepository.Current.Save(read, false, false, false, false);
            return read;
        }

        private static void Search(SiteClient site, string displayName, string firstName, string lastName, string userName)
        {
            // All five search boxes are posted, unused ones empty, together with the Search
            // button's field, so the postback is handled as a click on that button.
            site.PostBack(new Dictionary<string, string>
            {
                { "userSearch$tbDisplayName", displayName }, { "userSearch$tbFirstName", firstName },
                { "userSearch$tbLastName", lastName }, { "userSearch$tbUserName", userName }, { "userSearch$tbAll", "" },
                { site.Button("Search"), "Search" },
            });
        }

        [Fact]
        public void UsersAreFoundByNameAndLinked()
        {
            // A random last name such as Q3f9a1c is shared only by the two users made here, so
            // exactly two hits are expected.
            string last = "Q" + Guid.NewGuid().ToString("N").Substring(0, 6);
            NBUser anna = NamedUser("Anna", last);
            NBUser bert = NamedUser("Bert", last);

            SiteClient site = SiteClient.SignedIn("Administrators");
            site.Get("Users.aspx");
            Assert.Equal(HttpStatusCode.OK, site.Status);
            // The last name is searched in lower case, so the test expects the match to ignore
            // case.
            Search(site, "", "", last.ToLower(), "");
            Assert.Contains("2 hit(s)", site.Body);
            Assert.Contains("href=\"Users.aspx?userId=" + anna.Id + "\"", site.Body);
            Assert.Contains("href=\"Users.aspx?userId=" + bert.Id + "\"", site.Body);

            // A lower-case first name plus the last name narrows the result to Bert alone.
            Search(site, "", "bert", last, "");
            Assert.Contains("1 hit(s)", site.Body);
            Assert.Contains("Users.aspx?userId=" + bert.Id, site.Body);
            // The closing quote keeps this from matching a longer Id. With Anna 12 and Bert 123,
            // userId=12 without the quote would be found inside userId=123.
            Assert.DoesNotContain("Users.aspx?userId=" + anna.Id + "\"", site.Body);

            Search(site, "", "", "", bert.LoginName);
            Assert.Contains("1 hit(s)", site.Body);
            Search(site, "Anna " + last, "", "", "");
            Assert.Contains("Users.aspx?userId=" + anna.Id, site.Body);
        }

        [Fact]
        public void AUserIsEditedAndSaved()
        {
            // A new attribute with a unique name gets a text box on the edit form, named tbxAttr
            // plus the attributeId read back here.
            string attributeName = "Phone" + Guid.NewGuid().ToString("N").Substring(0, 6);
            TestDatabase.Execute("INSERT INTO BASE_Attributes (attributeTypeId, attributeName, attributeDescription, attributeOrder) VALUES (1, '" + attributeName + "', '', 1)");
            int attributeId = Convert.ToInt32(TestDatabase.Scalar("SELECT attributeId FROM BASE_Attributes WHERE attributeName = '" + attributeName + "'"));
            NBUser user = NamedUser("Carl", "Old");

            SiteClient site = SiteClient.SignedIn("Administrators");
            site.Get("Users.aspx?userId=" + user.Id);
            Assert.Contains("value=\"Carl\"", site.Body);
            site.PostBack(new Dictionary<string, string>
            {
                { "userAdministration$tbxFirstName", "Carla" },
                { "userAdministration$tbxLastName", "New" },
                { "userAdministration$tbxDisplayName", "Carla New" },
                { "userAdministration$tbxEmail", "carla@example.org" },
                { "userAdministration$tbxLoginName", user.LoginName },
                { "userAdministration$tbxAttr" + attributeId, "555-1234" },
                { site.Button("Save"), "Save" },
            });
            Assert.Equal(HttpStatusCode.OK, site.Status);

            // The saved values are read back through the repository, and the attribute straight
            // from BASE_UserAttributes, not from the page.
            NBUser saved = NBUserRepository.Current.GetUser(user.Id, false);
            Assert.Equal("Carla", saved.FirstName);
            Assert.Equal("New", saved.LastName);
            Assert.Equal("Carla New", saved.DisplayName);
            Assert.Equal("carla@example.org", saved.Email);
            Assert.Equal("555-1234", TestDatabase.Scalar("SELECT attributeValue FROM BASE_UserAttributes WHERE userId = " + user.Id + " AND attributeId = " + attributeId));
        }

        [Fact]
        public void ALoginNameThatExistsIsRefused()
        {
            NBUser first = NamedUser("Dora", "One");
            NBUser second = NamedUser("Dora", "Two");

            SiteClient site = SiteClient.SignedIn("Administrators");
            site.Get("Users.aspx?userId=" + second.Id);
            // Only the login name is posted, set to the first user's, so the save collides with an
            // existing name.
            site.PostBack(new Dictionary<string, string>
            {
                { "userAdministration$tbxLoginName", first.LoginName },
                { site.Button("Save"), "Save" },
            });
            // The refusal surfaces as a server error whose page names the exception.
            Assert.Equal(HttpStatusCode.InternalServerError, site.Status);
            Assert.Contains("LoginNameIsNotUniqueException", site.Body);
            // Afterward the login name still belongs to the first user alone, and the second
            // user's login name is unchanged.
            Assert.Equal(first.Id, NBUserRepository.Current.GetUserIdFromUserName(first.LoginName));
            Assert.Equal(1, Convert.ToInt32(TestDatabase.Scalar("SELECT COUNT(*) FROM BASE_Users WHERE userLoginName = '" + first.LoginName + "'")));
            Assert.Equal(second.LoginName, TestDatabase.Scalar("SELECT userLoginName FROM BASE_Users WHERE userId = " + second.Id));
        }

        [Fact]
        public void UsersWithEmptyValuesAreSearched()
        {
            // Bert has no FirstName, so the search runs over a null field. Only the fifth argument
            // is set, and it must match Anna alone.
            NBUserList list = new NBUserList { new NBUser { Id = 1, LoginName = "anna", FirstName = "Anna" }, new NBUser { Id = 2, LoginName = "bert" } };
            UserSearch search = new UserSearch { SearchUserList = list };
            Assert.Single(search.FindUsers("", "", "", "", "anna"));
        }

        [Fact]
        public void GroupsAreTickedAndUntickedInTheTree()
        {
            NBUserGroup group = new NBUserGroup { Id = -1, Name = "Tree" + Guid.NewGuid().ToString("N").Substring(0, 6), Description = "", ParentId = 0, Type = new NBUserGroupType(1, "Group") };
            NBUserGroupRepository.Current.Save(group);
            NBUser user = NamedUser("Eva", "Tree");
            // The user starts in group 0 only, so a single ticked box is expected when the page
            // loads.
            NBUserGroupRepository.Current.AddUserToUserGroup(user.Id, 0);

            SiteClient site = SiteClient.SignedIn("Administrators");
            site.Get("Users.aspx?userId=" + user.Id);
            Assert.Contains(group.Name, site.Body);
            Dictionary<string, string> boxes = new Dictionary<string, string>();
            string groupBox = null;
            // Group 1 captures a box's field name, group 2 is present only when the box is
            // checked, and group 3 is the label text used to find the new group's box.
            foreach (Match m in Regex.Matches(site.Body, "<input name=\"([^\"]+)\" type=\"checkbox\"( checked=\"checked\")? /><span[^>]*>([^<]*)</span>"))
            {
                // Only ticked boxes go into the form, just as a browser leaves unticked checkboxes
                // out of a post.
                if (m.Groups[2].Success) boxes[m.Groups[1].Value] = "on";
                if (m.Groups[3].Value == group.Name) groupBox = m.Groups[1].Value;
            }
            Assert.NotNull(groupBox);
            Assert.Single(boxes);

            boxes[groupBox] = "on";
            // The Save button is named under the userGroups$ prefix, so the post saves the group
            // tree.
            boxes[site.Button("Save", "userGroups$")] = "Save";
            site.PostBack(boxes);
            Assert.Equal(HttpStatusCode.OK, site.Status);
            Assert.Contains(NBUserRepository.Current.GetUsersFromUserGroup(group.Id), u => u.Id == user.Id);
            // Ticking the new group adds it without dropping the user from group 0.
            Assert.Contains(NBUserRepository.Current.GetUsersFromUserGroup(0), u => u.Id == user.Id);

            // Leaving the box out of the post unticks it. The other boxes are sent again, so group
            // 0 stays ticked.
            boxes.Remove(groupBox);
            boxes[site.Button("Save", "userGroups$")] = "Save";
            site.PostBack(boxes);
            Assert.DoesNotContain(NBUserRepository.Current.GetUsersFromUserGroup(group.Id), u => u.Id == user.Id);
            Assert.Contains(NBUserRepository.Current.GetUsersFromUserGroup(0), u => u.Id == user.Id);
        }
    }
}
