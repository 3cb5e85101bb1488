/*
 * Exercises the resource repository against the test database. Each run uses a fresh resource
 * class name, so rows left by earlier runs cannot affect the counts or the search. The test writes
 * plain, per-language, bulk and large resources, then reads them back, lists the classes and
 * searches by text.
 */
using System;
using System.Collections;
using Rentara.Repository;
using Xunit;

namespace Enterprise.Tests
{
    public class ResourceRepositoryTests
    {
        public ResourceRepositoryTests()
        {
            TestDatabase.UseRequest();
        }

        [Fact]
        public void ResourcesAreSetReadAndFound()
        {
            // "Test" plus the first 8 hex digits of a new Guid gives a class name no earlier run
            // is likely to have used.
            string cls = "Test" + Guid.NewGuid().ToString("N").Substring(0, 8);
            NBResourceRepository repo = NBResourceRepository.Current;

            repo.SetResource(cls, "Hello", "", "Hello world");
            repo.SetResource(cls, "Hello", "sv", "Hej världen");
            // A second write for the same class, key and language replaces the first value rather
            // than adding another.
            repo.SetResource(cls, "Hello", "sv", "Hej hela världen");
            // Writes every pair of the Hashtable for one language, so the "de" set holds exactly 2
            // keys.
            repo.SetResources(cls, "de", new Hashtable { { "Hello", "Hallo Welt" }, { "Bye", "Tschüss" } });

            Assert.Equal("Hello world", repo.GetResources(cls, "")["Hello"]);
            Assert.Equal("Hej hela världen", repo.GetResources(cls, "sv")["Hello"]);
            Assert.Equal(2, repo.GetResources(cls, "de").Count);
            Assert.Contains(cls, repo.GetResourcesClasses());

            // Results are keyed by class. "hela" appears only in the replacing "sv" value, so that
            // value was stored in place of the old one.
            IDictionary found = repo.FindResources("hela", "sv")[cls];
            Assert.Equal("Hej hela världen", found["Hello"]);

            // Large resources are written and read through their own methods; all 10000 characters
            // come back.
            repo.SetLargeResource(cls, "Text", "", new string('x', 10000));
            Assert.Equal(10000, ((string)repo.GetLargeResources(cls, "")["Text"]).Length);
        }
    }
}
