using System;
using System.Data;
using Dapper;

namespace Business.Core
{
    /// <summary>
    /// SQLite keeps Guid and TimeSpan values as text; these Dapper type handlers write and read
    /// them that way.
    /// </summary>
    public static class DapperConfig
    {
        public static void Configure()
        {
            // The built-in maps for these types are removed so the handlers below are used
            // instead.
            SqlMapper.RemoveTypeMap(typeof(Guid));
            SqlMapper.RemoveTypeMap(typeof(Guid?));
            SqlMapper.AddTypeHandler(new GuidHandler());
            SqlMapper.RemoveTypeMap(typeof(TimeSpan));
            SqlMapper.RemoveTypeMap(typeof(TimeSpan?));
            SqlMapper.AddTypeHandler(new TimeSpanHandler());
        }

        private class GuidHandler : SqlMapper.TypeHandler<Guid>
        {
            public override void SetValue(IDbDataParameter parameter, Guid value)
            {
                parameter.DbType = DbType.String;
                parameter.Value = value.ToString();
            }

            public override Guid Parse(object value)
            {
                // A blob is read as the Guid's raw bytes; anything else is read as Guid text.
                return value is byte[] bytes ? new Guid(bytes) : Guid.Parse(value.ToString());
            }
        }

        private class TimeSpanHandler : SqlMapper.TypeHandler<TimeSpan>
        {
            public override void SetValue(IDbDataParameter parameter, TimeSpan value)
            {
                parameter.DbType = DbType.String;
                // Written in TimeSpan's standard form, for example 1 h 30 min as "01:30:00", which
                // Parse reads back.
                parameter.Value = value.ToString();
            }

            public override TimeSpan Parse(object value)
            {
                return TimeSpan.Parse(value.ToString());
            }
        }
    }
}
