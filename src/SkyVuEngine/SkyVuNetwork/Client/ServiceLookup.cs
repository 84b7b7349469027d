using System.Collections.Generic;

using Newtonsoft.Json;

using SkyVu.Common.Enums;
using SkyVuEngine.SkyVuNetwork.Client.Entities;

namespace SkyVuEngine.SkyVuNetwork.Client
{
    /// <summary>
    /// Where each service is and how it is called, and how its replies become entities.
    /// </summary>
    public class ServiceLookup
    {
        private readonly string _baseUrl;

        public ServiceLookup(string baseUrl)
        {
            _baseUrl = baseUrl;
        }

        /// <summary>
        /// The URI ends with '/', so that a GET can append its entity. The Get... services and
        /// TimeStamp are GETs, the others POSTs.
        /// </summary>
        public ServiceRequest GetServiceUrl(Services service)
        {
            string name = service.ToString();
            return new ServiceRequest
            {
                URI = _baseUrl + "/" + name + "/",
                IsGetMethod = name.StartsWith("Get") || service == Services.TimeStamp
            };
        }

        /// <summary>
        /// Null for "null" or a reply that is no JSON object.
        /// </summary>
        public T GetEntity<T>(string json) where T : BaseEntity, new()
        {
            T entity = new T();
            return entity.Populate(json) ? entity : null;
        }

        /// <summary>
        /// An empty list for "null" or a reply that is no JSON list.
        /// </summary>
        public List<T> GetEntities<T>(string json) where T : BaseEntity, new()
        {
            try
            {
                return JsonConvert.DeserializeObject<List<T>>(json) ?? new List<T>();
            }
            catch (JsonException)
            {
                return new List<T>();
            }
        }
    }
}
