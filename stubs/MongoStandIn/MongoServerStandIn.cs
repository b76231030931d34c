/*
 * Stand-in for a MongoDB server, for the project's tests and runs (no MongoDB server is packaged
 * here). Listens on 127.0.0.1 and speaks the legacy wire protocol that mongocsharpdriver 1.9.2
 * uses: OP_QUERY (finds with filter, $query/$orderby, skip, numberToReturn and field projection,
 * and commands on <db>.$cmd), OP_GET_MORE, OP_INSERT, OP_UPDATE, OP_DELETE and OP_KILL_CURSORS,
 * with getLastError answering for the writes. It reports wire version 0 (as MongoDB 2.4 does), so
 * the driver sends writes as those opcodes rather than as write commands. Documents live in memory
 * for the life of the object; system.indexes is an ordinary collection (indexes do nothing) and
 * system.namespaces is built from the collections held. No authentication or replication.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;

namespace ValnoLio.Stubs.MongoStandIn
{
    public class MongoServerStandIn
    {
        private const int OpReply = 1, OpUpdate = 2001, OpInsert = 2002, OpQuery = 2004, OpGetMore = 2005, OpDelete = 2006, OpKillCursors = 2007;
        private const int MaxBatchBytes = 4 * 1024 * 1024;

        private readonly object sync = new object();
        private readonly Dictionary<string, Dictionary<string, List<BsonDocument>>> databases = new Dictionary<string, Dictionary<string, List<BsonDocument>>>();
        private readonly Dictionary<long, Queue<BsonDocument>> cursors = new Dictionary<long, Queue<BsonDocument>>();
        private readonly List<TcpClient> clients = new List<TcpClient>();
        private TcpListener listener;
        private long lastCursorId;

        /// <summary>Port 0 picks a free port; Port tells which after Start.</summary>
        public MongoServerStandIn(int port) => Port = port;

        public int Port { get; private set; }

        public void Start()
        {
            // Only the loopback address is bound, whereas MongoDB 2.4 binds all interfaces by
            // default.
            listener = new TcpListener(IPAddress.Loopback, Port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(AcceptLoop) { IsBackground = true }.Start(listener);
        }

        /// <summary>Closes the listener and every open connection; the data is kept until the object goes.</summary>

        public void Stop()
        {
            if (listener == null) return;
            listener.Stop();
            listener = null;
            lock (clients) clients.ForEach(c => c.Close());
        }

        private void AcceptLoop(object state)
        {
            var tcpListener = (TcpListener)state;
            while (true)
            {
                TcpClient client;
                try { client = tcpListener.AcceptTcpClient(); }
                catch (Exception) { return; }
                client.NoDelay = true;
                lock (clients) clients.Add(client);
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        /// <summary>One connection: reads messages in turn; lastError is what getLastError reports.</summary>
        private void Serve(TcpClient client)
        {
            BsonDocument lastError = Result(0);
            try
            {
                using (client)
                {
                    var stream = client.GetStream();
                    byte[] header;
                    while ((header = ReadExact(stream, 16)) != null)
                    {
                        // The length is taken as sent, with no check against maxMessageSizeBytes,
                        // which MongoDB enforces.
                        byte[] body = ReadExact(stream, BitConverter.ToInt32(header, 0) - 16);
                        if (body == null) return;
                        var reader = new BinaryReader(new MemoryStream(body));
                        byte[] reply = Handle(BitConverter.ToInt32(header, 12), reader, BitConverter.ToInt32(header, 4), ref lastError);
                        if (reply != null) stream.Write(reply, 0, reply.Length);
                    }
                }
            }
            catch (Exception)
            {
                // A closed socket or a message this stand-in cannot read ends only this connection.
            }
            finally
            {
                lock (clients) clients.Remove(client);
            }
        }

        private byte[] Handle(int opCode, BinaryReader reader, int requestId, ref BsonDocument lastError)
        {
            // The OP_QUERY flags, such as tailable, slaveOk and exhaust, are read and ignored
            // here; only the write opcodes act on their flags.
            int flags = reader.ReadInt32();
            if (opCode == OpKillCursors)
            {
                var ids = Enumerable.Range(0, reader.ReadInt32()).Select(i => reader.ReadInt64()).ToList();
                lock (sync) ids.ForEach(id => cursors.Remove(id));
                return null;
            }
            string ns = ReadCString(reader);
            string db = ns.Substring(0, ns.IndexOf('.'));
            string name = ns.Substring(db.Length + 1);
            if (opCode == OpQuery)
            {
                int skip = reader.ReadInt32();
                int numberToReturn = reader.ReadInt32();
                BsonDocument query = ReadDocument(reader);
                BsonDocument fields = reader.BaseStream.Position < reader.BaseStream.Length ? ReadDocument(reader) : null;
                try
                {
                    if (name == "$cmd") return Reply(requestId, 0, RunCommand(db, query, ref lastError));
                    lastError = Result(0);
                    return ReplyBatch(requestId, 0, new Queue<BsonDocument>(Find(db, name, query, skip, fields)), numberToReturn);
                }
                catch (Exception ex)
                {
                    return Reply(requestId, 2, new BsonDocument { { "$err", ex.Message }, { "code", 17000 } });
                }
            }
            if (opCode == OpGetMore)
            {
                int numberToReturn = reader.ReadInt32();
                long cursorId = reader.ReadInt64();
                Queue<BsonDocument> rest;
                lock (sync) cursors.TryGetValue(cursorId, out rest);
                return rest == null ? Reply(requestId, 1, null) : ReplyBatch(requestId, cursorId, rest, numberToReturn);
            }
            if (opCode == OpInsert || opCode == OpUpdate || opCode == OpDelete) lastError = Write(opCode, flags, db, name, reader);
            return null;
        }

        /// <summary>Runs one write opcode and gives what getLastError then reports.</summary>
        private BsonDocument Write(int opCode, int flags, string db, string name, BinaryReader reader)
        {
            try
            {
                lock (sync)
                {
                    if (opCode == OpInsert)
                    {
                        var docs = new List<BsonDocument>();
                        while (reader.BaseStream.Position < reader.BaseStream.Length) docs.Add(ReadDocument(reader));
                        return Insert(db, name, docs, (flags & 1) != 0);
                    }
                    flags = reader.ReadInt32();
                    BsonDocument selector = ReadDocument(reader);
                    if (opCode == OpUpdate) return Update(db, name, selector, ReadDocument(reader), (flags & 1) != 0, (flags & 2) != 0);
                    return Delete(db, name, selector, (flags & 1) != 0);
                }
            }
            catch (Exception ex)
            {
                var error = Result(0);
                error["err"] = ex.Message;
                return error.Add("code", ex.Message.StartsWith("E11000") ? 11000 : 17000);
            }
        }

        private static BsonDocument Result(int n) => new BsonDocument { { "n", n }, { "err", BsonNull.Value } };

        private List<BsonDocument> Find(string db, string name, BsonDocument query, int skip, BsonDocument fields)
        {
            BsonDocument filter = query, orderBy = null;
            // Other query modifiers, such as $explain, $hint or $snapshot, are dropped here;
            // MongoDB acts on them.
            if (query.Contains("$query"))
            {
                filter = query["$query"].AsBsonDocument;
                if (query.Contains("$orderby")) orderBy = query["$orderby"].AsBsonDocument;
            }
            lock (sync)
            {
                IEnumerable<BsonDocument> docs = name == "system.namespaces"
                    ? CollectionNames(db).Select(c => new BsonDocument("name", db + "." + c))
                    : GetCollection(db, name, false) ?? new List<BsonDocument>();
                return DocumentQuery.Sort(docs.Where(d => DocumentQuery.Matches(d, filter)), orderBy)
                    .Skip(Math.Max(skip, 0))
                    .Select(d => (BsonDocument)DocumentQuery.Project(d, fields).DeepClone())
                    .ToList();
            }
        }

        /// <summary>Call under sync. A document whose _id is taken is refused (E11000), and so are the rest unless continueOnError.</summary>
        private BsonDocument Insert(string db, string name, List<BsonDocument> docs, bool continueOnError)
        {
            if (name == "system.indexes")
            {
                docs.ForEach(d => AddIndex(db, d));
                return Result(0);
            }
            var collection = GetCollection(db, name, true);
            string error = null;
            foreach (var doc in docs)
            {
                if (!doc.Contains("_id")) doc.InsertAt(0, new BsonElement("_id", ObjectId.GenerateNewId()));
                var idQuery = new BsonDocument("_id", doc["_id"]);
                // The duplicate check covers _id only, and documents over MongoDB's 16 MB limit
                // are not refused here.
                if (!collection.Any(d => DocumentQuery.Matches(d, idQuery)))
                {
                    collection.Add(doc);
                    continue;
                }
                error = error ?? string.Format("E11000 duplicate key error index: {0}.{1}.$_id_  dup key: {{ : {2} }}", db, name, doc["_id"]);
                if (!continueOnError) break;
            }
            if (error != null) throw new InvalidOperationException(error);
            return Result(0);
        }

        /// <summary>Call under sync.</summary>
        private BsonDocument Update(string db, string name, BsonDocument selector, BsonDocument update, bool upsert, bool multi)
        {
            var collection = GetCollection(db, name, upsert);
            var matched = collection == null ? new List<BsonDocument>()
                : collection.Where(d => DocumentQuery.Matches(d, selector)).Take(multi ? int.MaxValue : 1).ToList();
            matched.ForEach(doc => DocumentQuery.ApplyUpdate(doc, update));
            var result = Result(matched.Count).Add("updatedExisting", matched.Count > 0);
            if (matched.Count > 0 || !upsert) return result;
            var inserted = DocumentQuery.NewUpsertDocument(selector, update);
            if (!inserted.Contains("_id")) inserted.InsertAt(0, new BsonElement("_id", ObjectId.GenerateNewId()));
            collection.Add(inserted);
            result["n"] = 1;
            return result.Add("upserted", inserted["_id"]);
        }

        /// <summary>Call under sync.</summary>
        private BsonDocument Delete(string db, string name, BsonDocument selector, bool single)
        {
            var collection = GetCollection(db, name, false) ?? new List<BsonDocument>();
            var doomed = collection.Where(d => DocumentQuery.Matches(d, selector)).Take(single ? 1 : int.MaxValue).ToList();
            doomed.ForEach(doc => collection.Remove(doc));
            return Result(doomed.Count);
        }

        private BsonDocument RunCommand(string db, BsonDocument command, ref BsonDocument lastError)
        {
            if (command.Contains("$query")) command = command["$query"].AsBsonDocument;
            BsonElement first = command.GetElement(0);
            string name = first.Name.ToLowerInvariant();
            // The w, j and wtimeout options are ignored; the last write's result is answered at
            // once.
            if (name == "getlasterror") return ((BsonDocument)lastError.DeepClone()).Add("ok", 1.0);
            lastError = Result(0);
            var ok = new BsonDocument("ok", 1.0);
            lock (sync)
            {
                switch (name)
                {
                    case "ismaster":
                        return new BsonDocument
                        {
                            { "ismaster", true }, { "maxBsonObjectSize", 16 * 1024 * 1024 }, { "maxMessageSizeBytes", 48000000 },
                            { "localTime", DateTime.UtcNow }, { "maxWireVersion", 0 }, { "minWireVersion", 0 }, { "ok", 1.0 }
                        };
                    case "buildinfo":
                        return new BsonDocument
                        {
                            { "version", "2.4.14" }, { "versionArray", new BsonArray { 2, 4, 14, 0 } }, { "gitVersion", "MongoStandIn" },
                            { "sysInfo", "MongoStandIn" }, { "bits", 64 }, { "maxBsonObjectSize", 16 * 1024 * 1024 }, { "ok", 1.0 }
                        };
                    case "ping":
                        return ok;
                    case "count":
                        BsonValue query = command.GetValue("query", BsonNull.Value);
                        var counted = GetCollection(db, first.Value.AsString, false) ?? new List<BsonDocument>();
                        long n = counted.Count(d => DocumentQuery.Matches(d, query.IsBsonDocument ? query.AsBsonDocument : null));
                        n = Math.Max(0, n - command.GetValue("skip", 0).ToInt64());
                        long limit = Math.Abs(command.GetValue("limit", 0).ToInt64());
                        return new BsonDocument { { "n", (double)(limit > 0 ? Math.Min(n, limit) : n) }, { "ok", 1.0 } };
                    case "create":
                        // Options such as capped or size are ignored, and creating an existing
                        // collection answers ok, where MongoDB reports that it already exists.
                        GetCollection(db, first.Value.AsString, true);
                        return ok;
                    case "filemd5":
                        return FileMd5(db, first.Value, command.GetValue("root", "fs").AsString);
                    default:
                        // Every command not listed, including drop, distinct and findAndModify,
                        // gets this error here, although MongoDB runs them.
                        return new BsonDocument { { "ok", 0.0 }, { "errmsg", "no such cmd: " + first.Name }, { "bad cmd", command } };
                }
            }
        }

        /// <summary>Call under sync. The MD5 of a GridFS file's chunks in order of n, which MongoGridFS checks after an upload.</summary>
        private BsonDocument FileMd5(string db, BsonValue filesId, string root)
        {
            var filter = new BsonDocument("files_id", filesId);
            var all = GetCollection(db, root + ".chunks", false) ?? new List<BsonDocument>();
            var chunks = DocumentQuery.Sort(all.Where(d => DocumentQuery.Matches(d, filter)), new BsonDocument("n", 1)).ToList();
            var content = new MemoryStream();
            chunks.ForEach(c => content.Write(c["data"].AsByteArray, 0, c["data"].AsByteArray.Length));
            using (var md5 = MD5.Create())
            {
                string hex = BitConverter.ToString(md5.ComputeHash(content.ToArray())).Replace("-", "").ToLowerInvariant();
                return new BsonDocument { { "numChunks", chunks.Count }, { "md5", hex }, { "ok", 1.0 } };
            }
        }

        /// <summary>Call under sync. Creating a collection also records its _id index, as MongoDB does.</summary>
        private List<BsonDocument> GetCollection(string db, string name, bool create)
        {
            if (!databases.TryGetValue(db, out var collections))
            {
                if (!create) return null;
                databases.Add(db, collections = new Dictionary<string, List<BsonDocument>>());
            }
            if (!collections.TryGetValue(name, out var collection) && create)
            {
                collections.Add(name, collection = new List<BsonDocument>());
                if (!name.StartsWith("system.")) AddIndex(db, new BsonDocument { { "v", 1 }, { "key", new BsonDocument("_id", 1) }, { "ns", db + "." + name }, { "name", "_id_" } });
            }
            return collection;
        }

        private List<string> CollectionNames(string db) =>
            databases.TryGetValue(db, out var collections) ? collections.Keys.ToList() : new List<string>();

        /// <summary>Call under sync. Records an index spec once per ns and name, and creates its collection.</summary>
        private void AddIndex(string db, BsonDocument spec)
        {
            if (!spec.Contains("name")) spec.Set("name", string.Join("_", spec["key"].AsBsonDocument.Select(k => k.Name + "_" + k.Value)));
            var indexes = GetCollection(db, "system.indexes", true);
            if (indexes.Any(i => i["ns"] == spec["ns"] && i["name"] == spec["name"])) return;
            indexes.Add(spec);
            GetCollection(db, spec["ns"].AsString.Substring(db.Length + 1), true);
        }

        /// <summary>Sends up to numberToReturn documents (all, up to 4 MB, for 0; one batch only when negative or 1) and keeps the rest under a cursor id.</summary>
        private byte[] ReplyBatch(int responseTo, long cursorId, Queue<BsonDocument> rest, int numberToReturn)
        {
            // For 0, MongoDB's first batch holds at most 101 documents or about 1 MB; here it
            // takes everything up to 4 MB.
            int max = numberToReturn == 0 ? int.MaxValue : Math.Abs(numberToReturn);
            var batch = new List<byte[]>();
            long bytes = 0;
            while (rest.Count > 0 && batch.Count < max && bytes < MaxBatchBytes)
            {
                batch.Add(rest.Dequeue().ToBson());
                bytes += batch[batch.Count - 1].Length;
            }
            bool keep = rest.Count > 0 && numberToReturn >= 0 && numberToReturn != 1;
            long id = !keep ? 0 : cursorId != 0 ? cursorId : Interlocked.Increment(ref lastCursorId);
            lock (sync)
            {
                cursors.Remove(cursorId);
                // A kept cursor never expires here; MongoDB drops a cursor left idle for ten
                // minutes unless noTimeout is set.
                if (keep) cursors[id] = rest;
            }
            return Reply(responseTo, 0, id, batch);
        }

        private static byte[] Reply(int responseTo, int flags, BsonDocument doc) =>
            Reply(responseTo, flags, 0, doc == null ? new List<byte[]>() : new List<byte[]> { doc.ToBson() });

        /// <summary>An OP_REPLY: header, flags, cursor id, starting-from (not tracked, 0), count, documents.</summary>
        private static byte[] Reply(int responseTo, int flags, long cursorId, List<byte[]> docs)
        {
            var body = new MemoryStream();
            var writer = new BinaryWriter(body);
            foreach (int field in new[] { 0, 0, responseTo, OpReply, flags }) writer.Write(field);
            writer.Write(cursorId);
            writer.Write(0);
            writer.Write(docs.Count);
            docs.ForEach(writer.Write);
            writer.Flush();
            byte[] message = body.ToArray();
            BitConverter.GetBytes(message.Length).CopyTo(message, 0);
            return message;
        }

        private static byte[] ReadExact(Stream stream, int count)
        {
            var buffer = new byte[count];
            for (int read = 0, n; read < count; read += n)
            {
                if ((n = stream.Read(buffer, read, count - read)) <= 0) return null;
            }
            return buffer;
        }

        private static string ReadCString(BinaryReader reader)
        {
            var bytes = new List<byte>();
            for (byte b; (b = reader.ReadByte()) != 0;) bytes.Add(b);
            return Encoding.UTF8.GetString(bytes.ToArray());
        }

        private static BsonDocument ReadDocument(BinaryReader reader)
        {
            int length = reader.ReadInt32();
            reader.BaseStream.Position -= 4;
            return BsonSerializer.Deserialize<BsonDocument>(reader.ReadBytes(length));
        }
    }
}
