// Stand-in for System.Data.SqlClient. SQL Server cannot run here, so these types keep the names and
// the members that TaskMaster calls and run them on PostgreSQL through Npgsql. A stored procedure
// is a PostgreSQL function of the same name, called as
//   SELECT * FROM <name>("<param>" => @<Param>, ...)     (parameter names in lower case)
// with every value sent as a parameter. As SqlClient does, a value is turned into its SqlDbType,
// an NVarChar is cut to its Size, and a parameter whose Value is null is left out, so the
// function's own default applies.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Npgsql;
using NpgsqlTypes;

namespace System.Data.SqlClient
{
    public sealed class SqlConnection : IDisposable
    {
        internal readonly NpgsqlConnection Inner;

        public SqlConnection(string connectionString)
        {
            Inner = new NpgsqlConnection(connectionString);
        }

        public void Open()
        {
            Inner.Open();
        }

        public void Close()
        {
            Inner.Close();
        }

        public void Dispose()
        {
            Inner.Dispose();
        }
    }

    public sealed class SqlParameter
    {
        public SqlParameter(string parameterName, SqlDbType dbType)
            : this(parameterName, dbType, 0)
        {
        }

        public SqlParameter(string parameterName, SqlDbType dbType, int size)
        {
            ParameterName = parameterName;
            SqlDbType = dbType;
            Size = size;
        }

        public string ParameterName { get; set; }
        public SqlDbType SqlDbType { get; set; }
        public int Size { get; set; }
        public object Value { get; set; }

        // The value as SQL Server would take it for this type, and the PostgreSQL type it goes as.
        internal NpgsqlParameter ToNpgsql(string name)
        {
            CultureInfo inv = CultureInfo.InvariantCulture;
            switch (SqlDbType)
            {
                case SqlDbType.NVarChar:
                    string text = Convert.ToString(Value, inv);
                    if (Size > 0 && text.Length > Size)
                    {
                        text = text.Substring(0, Size);
                    }
                    return new NpgsqlParameter(name, NpgsqlDbType.Text) { Value = text };
                case SqlDbType.TinyInt:
                    return new NpgsqlParameter(name, NpgsqlDbType.Smallint) { Value = (short)Convert.ToByte(Value, inv) };
                case SqlDbType.Int:
                    return new NpgsqlParameter(name, NpgsqlDbType.Integer) { Value = Convert.ToInt32(Value, inv) };
                case SqlDbType.BigInt:
                    return new NpgsqlParameter(name, NpgsqlDbType.Bigint) { Value = Convert.ToInt64(Value, inv) };
                case SqlDbType.DateTime:
                    DateTime date = DateTime.SpecifyKind(Convert.ToDateTime(Value, inv), DateTimeKind.Unspecified);
                    return new NpgsqlParameter(name, NpgsqlDbType.Timestamp) { Value = date };
                default:
                    throw new NotSupportedException("SqlDbType " + SqlDbType + " is not supported by this stand-in.");
            }
        }
    }

    public sealed class SqlParameterCollection
    {
        internal readonly List<SqlParameter> Items = new List<SqlParameter>();

        public void AddRange(SqlParameter[] values)
        {
            Items.AddRange(values);
        }
    }

    public sealed class SqlCommand : IDisposable
    {
        private readonly NpgsqlCommand cmd = new NpgsqlCommand();

        public SqlCommand(string cmdText, SqlConnection connection)
        {
            CommandText = cmdText;
            Connection = connection;
            CommandType = CommandType.Text;
            Parameters = new SqlParameterCollection();
        }

        public string CommandText { get; set; }
        public SqlConnection Connection { get; set; }
        public CommandType CommandType { get; set; }
        public SqlParameterCollection Parameters { get; private set; }

        private NpgsqlCommand Prepare()
        {
            cmd.Connection = Connection.Inner;
            cmd.Parameters.Clear();
            List<string> args = new List<string>();
            foreach (SqlParameter p in Parameters.Items.Where(p => p.Value != null && p.Value != DBNull.Value))
            {
                string name = p.ParameterName.TrimStart('@');
                cmd.Parameters.Add(p.ToNpgsql(name));
                // Quoted, as PostgreSQL folds an unquoted name, so that a name such as Limit,
                // a keyword there, can name a parameter too.
                args.Add("\"" + name.ToLowerInvariant() + "\" => @" + name);
            }
            cmd.CommandText = CommandType == CommandType.StoredProcedure
                ? "SELECT * FROM " + CommandText + "(" + string.Join(", ", args) + ")"
                : CommandText;
            return cmd;
        }

        public SqlDataReader ExecuteReader()
        {
            return new SqlDataReader(Prepare().ExecuteReader());
        }

        public int ExecuteNonQuery()
        {
            return Prepare().ExecuteNonQuery();
        }

        public object ExecuteScalar()
        {
            object value = Prepare().ExecuteScalar();
            return value == DBNull.Value ? null : value;
        }

        public void Dispose()
        {
            cmd.Dispose();
        }
    }

    public sealed class SqlDataReader
    {
        private readonly NpgsqlDataReader reader;

        internal SqlDataReader(NpgsqlDataReader reader)
        {
            this.reader = reader;
        }

        public bool HasRows
        {
            get { return reader.HasRows; }
        }

        public object this[string name]
        {
            get { return reader[name]; }
        }

        public bool Read()
        {
            return reader.Read();
        }

        public void Close()
        {
            reader.Close();
        }
    }
}
