// Stand-in for an EF6 provider for SQLite (none served here loads on every machine): it turns the
// command trees of LoginRepository1's queries and of SaveChanges into SQLite SQL on Mono.Data.Sqlite.
using System;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.IO;
using System.Linq;
using System.Xml;
using Mono.Data.Sqlite;

namespace SqliteEF6
{
    public class SqliteProviderServices : DbProviderServices
    {
        public static readonly SqliteProviderServices Instance = new SqliteProviderServices();

        protected override string GetDbProviderManifestToken(DbConnection connection) { return "3"; }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken) { return new SqliteProviderManifest(); }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            var command = new SqliteCommand();
            foreach (var p in commandTree.Parameters) command.Parameters.Add(new SqliteParameter(p.Key));
            command.CommandText = Sql(commandTree, command);
            return CreateCommandDefinition(command);
        }

        private static string Sql(DbCommandTree tree, SqliteCommand command)
        {
            var query = tree as DbQueryCommandTree;
            if (query != null) return Sql(query.Query, command);
            var target = ((DbModificationCommandTree)tree).Target;
            var table = Name(((DbScanExpression)target.Expression).Target.Name) + " AS " + Name(target.VariableName);
            var insert = tree as DbInsertCommandTree;
            var update = tree as DbUpdateCommandTree;
            if (insert != null)
            {
                var clauses = insert.SetClauses.Cast<DbSetClause>();
                return "INSERT INTO " + table + " (" + string.Join(", ", clauses.Select(Column))
                    + ") VALUES (" + string.Join(", ", clauses.Select(c => Sql(c.Value, command))) + ");"
                    + (insert.Returning == null ? "" : " SELECT " + Sql(insert.Returning, command) + " FROM " + table + " WHERE rowid = last_insert_rowid()");
            }
            if (update != null)
                return "UPDATE " + table + " SET " + string.Join(", ", update.SetClauses.Cast<DbSetClause>().Select(c =>
                    Column(c) + " = " + Sql(c.Value, command))) + " WHERE " + Sql(update.Predicate, command);
            return "DELETE FROM " + table + " WHERE " + Sql(((DbDeleteCommandTree)tree).Predicate, command);
        }

        private static string Name(string name) { return "\"" + name + "\""; }

        private static string Column(DbSetClause clause) { return Name(((DbPropertyExpression)clause.Property).Property.Name); }

        private static string From(DbExpressionBinding input, SqliteCommand command)
        {
            return " FROM (" + Sql(input.Expression, command) + ") AS " + Name(input.VariableName);
        }

        private static string Sql(DbExpression e, SqliteCommand command)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Scan: return "SELECT * FROM " + Name(((DbScanExpression)e).Target.Name);
                case DbExpressionKind.Filter: var f = (DbFilterExpression)e; return "SELECT *" + From(f.Input, command) + " WHERE " + Sql(f.Predicate, command);
                case DbExpressionKind.Project: var p = (DbProjectExpression)e; return "SELECT " + Sql(p.Projection, command) + From(p.Input, command);
                case DbExpressionKind.Limit: var l = (DbLimitExpression)e; return "SELECT * FROM (" + Sql(l.Argument, command) + ") LIMIT " + Sql(l.Limit, command);
                case DbExpressionKind.NewInstance:
                    var columns = ((RowType)e.ResultType.EdmType).Properties;
                    return string.Join(", ", ((DbNewInstanceExpression)e).Arguments.Select((a, i) => Sql(a, command) + " AS " + Name(columns[i].Name)));
                case DbExpressionKind.Property: var pr = (DbPropertyExpression)e; return Sql(pr.Instance, command) + "." + Name(pr.Property.Name);
                case DbExpressionKind.VariableReference: return Name(((DbVariableReferenceExpression)e).VariableName);
                case DbExpressionKind.ParameterReference: return "@" + ((DbParameterReferenceExpression)e).ParameterName;
                case DbExpressionKind.Constant:
                    var name = "c" + command.Parameters.Count;
                    command.Parameters.Add(new SqliteParameter(name, ((DbConstantExpression)e).Value));
                    return "@" + name;
                case DbExpressionKind.Null: return "NULL";
                case DbExpressionKind.IsNull: return "(" + Sql(((DbIsNullExpression)e).Argument, command) + " IS NULL)";
                case DbExpressionKind.Not: return "(NOT " + Sql(((DbNotExpression)e).Argument, command) + ")";
                case DbExpressionKind.And: return Binary(e, " AND ", command);
                case DbExpressionKind.Or: return Binary(e, " OR ", command);
                case DbExpressionKind.Equals: return Binary(e, " = ", command);
                case DbExpressionKind.NotEquals: return Binary(e, " <> ", command);
            }
            // Any other expression kind, such as a less-than comparison, a sort, a join or a
            // function call, throws NotSupportedException in this stub, whereas a full EF6 SQLite
            // provider translates them.
            throw new NotSupportedException(e.ExpressionKind.ToString());
        }

        private static string Binary(DbExpression e, string op, SqliteCommand command)
        {
            var b = (DbBinaryExpression)e;
            return "(" + Sql(b.Left, command) + op + Sql(b.Right, command) + ")";
        }
    }

    public class SqliteProviderManifest : DbXmlEnabledProviderManifest
    {
        public SqliteProviderManifest() : base(XmlReader.Create(new StringReader(
            "<ProviderManifest Namespace='Sqlite' xmlns='http://schemas.microsoft.com/ado/2006/04/edm/providermanifest'><Types>"
            + "<Type Name='integer' PrimitiveTypeKind='Int32' />"
            + "<Type Name='text' PrimitiveTypeKind='String'><FacetDescriptions><MaxLength Constant='true' DefaultValue='2147483647' />"
            + "<Unicode Constant='true' DefaultValue='true' /><FixedLength Constant='true' DefaultValue='false' /></FacetDescriptions></Type>"
            + "</Types></ProviderManifest>"))) { }

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            return TypeUsage.CreateDefaultTypeUsage(PrimitiveType.GetEdmPrimitiveType(((PrimitiveType)storeType.EdmType).PrimitiveTypeKind));
        }

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            // The manifest declares only integer and text, so a property of any other primitive
            // kind, such as DateTime, Boolean or Double, makes First throw
            // InvalidOperationException here, where a full SQLite provider maps it to a store
            // type.
            return TypeUsage.CreateDefaultTypeUsage(GetStoreTypes().First(t => t.PrimitiveTypeKind == ((PrimitiveType)edmType.EdmType).PrimitiveTypeKind));
        }

        /// <summary>
        /// Every information request throws in this stub, while EF6 XML provider manifests supply
        /// store schema definition and mapping readers from this method.
        /// </summary>
        protected override XmlReader GetDbInformation(string informationType) { throw new NotSupportedException(informationType); }
    }
}
