/*
 * Part of the stand-in for a MongoDB server, for the project's tests and runs: matches documents
 * against a query (equality, dotted paths, an array field matching any element), sorts them,
 * applies a field projection, and applies an update ($set $unset, or a whole-document replace that
 * keeps _id).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson;

namespace ValnoLio.Stubs.MongoStandIn
{
    internal static class DocumentQuery
    {
        public static bool Matches(BsonDocument doc, BsonDocument query)
        {
            if (query == null) return true;
            // A top-level $and, $or or $nor is looked up as a field path here, while MongoDB
            // evaluates it as a logical operator.
            foreach (var element in query)
            {
                BsonValue actual = GetPath(doc, element.Name);
                bool matched = IsOperatorDocument(element.Value)
                    ? element.Value.AsBsonDocument.All(op => MatchOperator(actual, op.Name, op.Value))
                    : ValueMatches(actual, element.Value);
                if (!matched) return false;
            }
            return true;
        }

        public static bool IsOperatorDocument(BsonValue value) =>
            value.IsBsonDocument && value.AsBsonDocument.ElementCount > 0 && value.AsBsonDocument.GetElement(0).Name.StartsWith("$");

        private static bool MatchOperator(BsonValue actual, string op, BsonValue operand)
        {
            switch (op)
            {
                case "$eq": return ValueMatches(actual, operand);
                // Only $eq is handled; $gt, $in and every other query operator throw here, while
                // MongoDB evaluates them.
                default: throw new NotSupportedException("query operator " + op + " is not supported by the stand-in");
            }
        }

        /// <summary>Equality as MongoDB sees it: a missing field equals null, an array matches any of its elements.</summary>
        private static bool ValueMatches(BsonValue actual, BsonValue expected)
        {
            if (actual == null) return expected.IsBsonNull;
            if (actual.IsBsonArray && !expected.IsBsonArray) return actual.AsBsonArray.Any(v => ValueMatches(v, expected));
            return SameKind(actual, expected) && actual.CompareTo(expected) == 0;
        }

        private static bool SameKind(BsonValue x, BsonValue y) => x.IsNumeric ? y.IsNumeric : x.BsonType == y.BsonType;

        /// <summary>The value at a dotted path, or null when the path is missing.</summary>
        public static BsonValue GetPath(BsonDocument doc, string path)
        {
            BsonValue current = doc;
            foreach (string part in path.Split('.'))
            {
                BsonValue next = null;
                // Only a numeric part indexes into an array; MongoDB also looks a name part up in
                // each subdocument of an array, which gives null here.
                if (current.IsBsonDocument) next = current.AsBsonDocument.GetValue(part, null);
                else if (current.IsBsonArray && int.TryParse(part, out int i) && i < current.AsBsonArray.Count) next = current.AsBsonArray[i];
                if (next == null) return null;
                current = next;
            }
            return current;
        }

        public static IEnumerable<BsonDocument> Sort(IEnumerable<BsonDocument> docs, BsonDocument orderBy)
        {
            if (orderBy == null || orderBy.ElementCount == 0) return docs;
            return docs.OrderBy(d => d, Comparer<BsonDocument>.Create((a, b) =>
            {
                foreach (var key in orderBy)
                {
                    int c = (GetPath(a, key.Name) ?? BsonNull.Value).CompareTo(GetPath(b, key.Name) ?? BsonNull.Value);
                    if (c != 0) return key.Value.ToDouble() < 0 ? -c : c;
                }
                return 0;
            }));
        }

        /// <summary>Applies a projection: { FileName: 1 } keeps FileName and _id (unless _id: 0), { Img: 0 } drops Img.</summary>
        public static BsonDocument Project(BsonDocument doc, BsonDocument fields)
        {
            if (fields == null || fields.ElementCount == 0) return doc;
            // Mixed inclusion and exclusion is accepted and settled field by field, while MongoDB
            // refuses it; dotted names only match top-level fields.
            bool including = fields.Any(f => f.Name != "_id" && IsTrue(f.Value));
            var result = new BsonDocument();
            foreach (var e in doc)
            {
                BsonValue wanted = fields.GetValue(e.Name, null);
                bool keep = wanted != null ? IsTrue(wanted) : !including || e.Name == "_id";
                if (keep) result.Add(e.Name, e.Value);
            }
            return result;
        }

        private static bool IsTrue(BsonValue value) => value.IsBoolean ? value.AsBoolean : !value.IsNumeric || value.ToDouble() != 0;

        /// <summary>Applies an update to a document in place.</summary>
        public static void ApplyUpdate(BsonDocument doc, BsonDocument update)
        {
            if (!IsOperatorDocument(update))
            {
                BsonValue id = doc.GetValue("_id", null);
                doc.Clear();
                if (id != null) doc.Add("_id", id);
                foreach (var e in update.Where(e => e.Name != "_id" || id == null)) doc.Set(e.Name, e.Value);
                return;
            }
            string unknown = update.Names.FirstOrDefault(n => n != "$set" && n != "$unset");
            // $inc, $push and other update operators throw here; MongoDB applies them.
            if (unknown != null) throw new NotSupportedException("update operator " + unknown + " is not supported by the stand-in");
            foreach (var op in update)
            {
                foreach (var field in op.Value.AsBsonDocument)
                {
                    int dot = field.Name.LastIndexOf('.');
                    BsonDocument parent = dot < 0 ? doc : MakePath(doc, field.Name.Substring(0, dot));
                    string name = field.Name.Substring(dot + 1);
                    if (op.Name == "$set") parent.Set(name, field.Value);
                    else parent.Remove(name);
                }
            }
        }

        private static BsonDocument MakePath(BsonDocument doc, string path)
        {
            foreach (string part in path.Split('.'))
            {
                BsonValue next = doc.GetValue(part, null);
                if (next == null || !next.IsBsonDocument) doc.Set(part, next = new BsonDocument());
                doc = next.AsBsonDocument;
            }
            return doc;
        }

        /// <summary>The document an upsert inserts: the query's plain equality fields (with an operator update), then the update.</summary>
        public static BsonDocument NewUpsertDocument(BsonDocument query, BsonDocument update)
        {
            var doc = new BsonDocument();
            bool operators = IsOperatorDocument(update);
            foreach (var e in query.Where(e => !e.Name.StartsWith("$") && !e.Name.Contains(".") && !IsOperatorDocument(e.Value)))
            {
                if (operators || (e.Name == "_id" && !update.Contains("_id"))) doc.Add(e.Name, e.Value);
            }
            ApplyUpdate(doc, update);
            return doc;
        }
    }
}
