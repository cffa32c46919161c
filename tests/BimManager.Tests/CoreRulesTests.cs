/*
 * Tests small core helpers through their outputs: ViCriptography round trips and refusals,
 * Cls_Xml_Util.EnsureUpdateAttribute building and updating elements by path, the Ok, Match,
 * EnsureSuccess and conversion rules of Result and Result<T>, and the IfNullOrEmpty string
 * fallback. Only the cryptography tests join the SqlServer collection, because a failed Decrypt
 * writes a log entry. The other classes take no fixture and share no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using BimManager.Core.UT;
using BimManager.Core.UT.Generic;
using Xunit;

namespace BimManager.Tests
{
    /// <summary>A failed Decrypt writes a log entry: the log goes to the stand-in's log database.</summary>
    [Collection("SqlServer")]
    public class ViCriptographyTests
    {
        [Fact]
        public void EncryptedTextAndObjectsComeBack()
        {
            // The cipher differs from the plain text and Decrypt restores it, non-ASCII characters
            // included.
            string cipher = ViCriptography.Encrypt("Olá, BIM");
            Assert.NotEqual("Olá, BIM", cipher);
            Assert.Equal("Olá, BIM", ViCriptography.Decrypt(cipher));

            var value = new Dictionary<string, int> { ["a"] = 1, ["b"] = 2 };
            // Assert.Equal compares the dictionaries entry by entry, so the object must survive
            // serialization and encryption with its keys and values intact.
            Assert.Equal(value, ViCriptography.DeserializeEncrypted<Dictionary<string, int>>(ViCriptography.SerializeEncrypted(value)));
        }

        [Fact]
        public void EmptyTextAndForeignCipherAreNotEncryptedOrDecrypted()
        {
            // Empty input gives empty output, not a cipher.
            Assert.Equal(string.Empty, ViCriptography.Encrypt(""));
            // Text that Encrypt never produced yields null rather than an exception.
            Assert.Null(ViCriptography.Decrypt("not the output of Encrypt"));
        }
    }

    public class XmlUtilTests
    {
        [Fact]
        public void PathCreatesMissingNodesAndUpdatesExistingAttribute()
        {
            var doc = XDocument.Parse("<Root />");

            // The path is read from below the root, so Settings and Host are created under Root
            // and the attribute is added to Host.
            Cls_Xml_Util.EnsureUpdateAttribute(doc, "/Settings/Host", "Path", "first");
            Assert.Equal("first", doc.Root.Element("Settings").Element("Host").Attribute("Path").Value);

            // A second call on the same path changes the attribute in place and adds no second
            // Host.
            Cls_Xml_Util.EnsureUpdateAttribute(doc, "/Settings/Host", "Path", "second");
            Assert.Equal("second", doc.Root.Element("Settings").Element("Host").Attribute("Path").Value);
            Assert.Single(doc.Root.Element("Settings").Elements("Host"));

            // The value is stored verbatim, keeping its surrounding spaces, apostrophe and equals
            // signs.
            Cls_Xml_Util.EnsureUpdateAttribute(doc, "/Settings/Host", "Path", " QmlN'IA== ");
            Assert.Equal(" QmlN'IA== ", doc.Root.Element("Settings").Element("Host").Attribute("Path").Value);
        }

        [Fact]
        public void IdPathSelectsThatElementOrAddsASibling()
        {
            var doc = XDocument.Parse("<Root><Items><Item Id='1' /><Item Id='2' /></Items></Root>");

            // Predicates in the path act as both selectors and values. Item with Id 2 exists, so
            // its Name gets Value two. No Item has Id 3, so a new Item with that Id is appended
            // after the others, holding its own Name.
            Cls_Xml_Util.EnsureUpdateAttribute(doc, "/Items/Item[@Id='2']/Name[@Value='two']");
            Cls_Xml_Util.EnsureUpdateAttribute(doc, "/Items/Item[@Id='3']/Name[@Value='three']");

            var items = doc.Root.Element("Items").Elements("Item").ToList();
            Assert.Equal(new[] { "1", "2", "3" }, items.Select(i => i.Attribute("Id").Value));
            // Item 1 matched no predicate and stays untouched.
            Assert.Null(items[0].Element("Name"));
            Assert.Equal("two", items[1].Element("Name").Attribute("Value").Value);
            Assert.Equal("three", items[2].Element("Name").Attribute("Value").Value);
        }
    }

    public class ResultTests
    {
        [Fact]
        public void OkAgreesWithStatus()
        {
            // Ok is true exactly when Status is Success, for plain and typed results alike.
            Assert.True(Result.Success().Ok);
            Assert.False(Result.Fail(RStatus.NotFound, "missing").Ok);

            Result<int> success = Result.Success(5);
            Assert.True(success.Ok);
            Assert.Equal(RStatus.Success, success.Status);

            Result<int> failure = Result.Fail<int>(RStatus.DbError, "db");
            Assert.False(failure.Ok);
            Assert.Equal(RStatus.DbError, failure.Status);

            // Cancel carries a value but reports not Ok, keeping the given message.
            Result<int> cancel = Result<int>.Cancel(5, RStatus.Conflict, "cancelled");
            Assert.False(cancel.Ok);
            Assert.Equal("cancelled", cancel.Message);

            // An implicit conversion from a bare value gives a successful result holding it.
            Result<string> bare = "value";
            Assert.True(bare.Ok);
            Assert.Equal("value", bare.Value);
        }

        [Fact]
        public void MatchAndEnsureSuccessFollowTheOutcome()
        {
            // Match calls the first delegate with the value on success, and the second with the
            // result on failure.
            Assert.Equal("ok 5", Result<int>.Success(5).Match(v => "ok " + v, r => "fail " + r.Status));
            Assert.Equal("fail NotFound", Result<int>.Fail(RStatus.NotFound, "x").Match(v => "ok " + v, r => "fail " + r.Status));

            Assert.Equal(5, Result<int>.Success(5).EnsureSuccess());
            // EnsureSuccess returns the value or throws InvalidOperationException carrying the
            // message. When the message is null, the status name (here Forbidden) becomes the
            // message.
            Assert.Equal("db down", Assert.Throws<InvalidOperationException>(() => Result<int>.Fail(RStatus.DbError, "db down").EnsureSuccess()).Message);
            Assert.Equal("Forbidden", Assert.Throws<InvalidOperationException>(() => Result<int>.Fail(RStatus.Forbidden, null).EnsureSuccess()).Message);
        }

        [Fact]
        public void FromExceptionKeepsTheMessageAsUnexpectedError()
        {
            var ex = new InvalidOperationException("boom");

            // The plain and typed forms both map the exception to UnexpectedError with its
            // message.
            Result plain = ResultEx.FromException(ex);
            Result<int> typed = ResultEx.FromException<int>(ex);

            Assert.Equal((RStatus.UnexpectedError, "boom", false), (plain.Status, plain.Message, plain.Ok));
            Assert.Equal((RStatus.UnexpectedError, "boom", false), (typed.Status, typed.Message, typed.Ok));
        }

    }

    public class GenericExtensionsTests
    {
        [Fact]
        public void IfNullOrEmptyFallsBackToTheAlternative()
        {
            // Both empty and null count as missing and give the alternative.
            Assert.Equal("text", "text".IfNullOrEmpty(() => "alt"));
            Assert.Equal("alt", "".IfNullOrEmpty(() => "alt"));
            Assert.Equal("alt", ((string)null).IfNullOrEmpty(() => "alt"));
        }
    }
}
