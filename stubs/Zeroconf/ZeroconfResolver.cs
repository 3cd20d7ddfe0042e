// Stand-in for the Zeroconf library (not served here): ZeroconfResolver.ResolveAsync browses a
// DNS-SD service type over mDNS by handing on to Makaretu.Dns.Multicast, and answers one host per
// responding instance (its instance name, IPv4 address, and the service with port and TXT
// properties). Only the members the kiosk calls are here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Makaretu.Dns;

namespace Zeroconf
{
    public interface IService
    {
        string Name { get; }
        int Port { get; }
        IReadOnlyList<IReadOnlyDictionary<string, string>> Properties { get; }
    }

    public interface IZeroconfHost
    {
        string Id { get; }
        string DisplayName { get; }
        string IPAddress { get; }
        IReadOnlyDictionary<string, IService> Services { get; }
    }

    public static class ZeroconfResolver
    {
        private class Service : IService
        {
            public string Name { get; set; }
            public int Port { get; set; }
            public IReadOnlyList<IReadOnlyDictionary<string, string>> Properties { get; set; } = new List<IReadOnlyDictionary<string, string>>();
            public override string ToString() => $"{Name}:{Port}";
        }

        private class Host : IZeroconfHost
        {
            public string Id { get; set; }
            public string DisplayName { get; set; }
            public string IPAddress { get; set; }
            public Dictionary<string, IService> ServiceMap { get; } = new Dictionary<string, IService>();
            public IReadOnlyDictionary<string, IService> Services => ServiceMap;
        }

        public static async Task<IReadOnlyList<IZeroconfHost>> ResolveAsync(string protocol, TimeSpan scanTime = default,
            int retries = 2, int retryDelayMilliseconds = 2000, Action<IZeroconfHost> callback = null, CancellationToken cancellationToken = default)
        {
            if (scanTime == default)
                scanTime = TimeSpan.FromSeconds(2);
            var type = protocol.TrimEnd('.');
            var records = new List<ResourceRecord>();
            using (var mdns = new MulticastService())
            {
                mdns.AnswerReceived += (s, e) =>
                {
                    lock (records)
                        records.AddRange(e.Message.Answers.Concat(e.Message.AdditionalRecords));
                };
                mdns.Start();
                for (int attempt = 0; attempt <= retries && !cancellationToken.IsCancellationRequested; attempt++)
                {
                    mdns.SendQuery(type, type: DnsType.PTR);
                    await Task.Delay(scanTime, cancellationToken);
                    lock (records)
                        if (records.OfType<PTRRecord>().Any(p => p.Name.ToString() == type))
                            break;
                    if (attempt < retries)
                        await Task.Delay(retryDelayMilliseconds, cancellationToken);
                }
                mdns.Stop();
            }

            var hosts = new List<IZeroconfHost>();
            lock (records)
            {
                foreach (var instance in records.OfType<PTRRecord>().Where(p => p.Name.ToString() == type).Select(p => p.DomainName.ToString()).Distinct())
                {
                    var srv = records.OfType<SRVRecord>().FirstOrDefault(r => r.Name.ToString() == instance);
                    var address = srv == null ? null : records.OfType<ARecord>().FirstOrDefault(a => a.Name.ToString() == srv.Target.ToString());
                    var ip = address?.Address.ToString();
                    var host = new Host { Id = ip ?? instance, IPAddress = ip, DisplayName = instance.Split('.')[0] };
                    var properties = records.OfType<TXTRecord>().Where(t => t.Name.ToString() == instance)
                        .Select(t => (IReadOnlyDictionary<string, string>)t.Strings.Select(x => x.Split(new[] { '=' }, 2))
                            .GroupBy(x => x[0]).ToDictionary(g => g.Key, g => g.Last().Length > 1 ? g.Last()[1] : ""))
                        .ToList();
                    host.ServiceMap[protocol] = new Service { Name = instance, Port = srv?.Port ?? 0, Properties = properties };
                    hosts.Add(host);
                    callback?.Invoke(host);
                }
            }
            return hosts;
        }
    }
}
