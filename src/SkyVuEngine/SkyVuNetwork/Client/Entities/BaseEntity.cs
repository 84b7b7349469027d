using Newtonsoft.Json;

namespace SkyVuEngine.SkyVuNetwork.Client.Entities
{
    /// <summary>
    /// An entity travels as JSON.
    /// </summary>
    public abstract class BaseEntity
    {
        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Fills this entity from json; false, and nothing thrown, when json is no JSON object.
        /// </summary>
        public bool Populate(string json)
        {
            try
            {
                JsonConvert.PopulateObject(json, this);
                return true;
            }
            catch (JsonException)
            {
                return false;
            }
        }
    }
}
