/*
 * CallService sends an entity to a service and hands the reply text to the success or the failure
 * callback. GetEntity and GetEntities then turn that text into one entity or a list of them.
 */
using System;
using System.Collections.Generic;

using SkyVu.Common.Enums;
using SkyVuEngine.SkyVuNetwork.Client.Entities;

namespace SkyVuEngine.SkyVuNetwork.Client
{
    /// <summary>
    /// What the managers call to reach the service.
    /// </summary>
    public interface ISkyVuNetworkProxy
    {
        void CallService<T>(Services service, T entity, Action<string> successCallback, Action<string> failureCallback) where T : BaseEntity;

        T GetEntity<T>(string json) where T : BaseEntity, new();

        List<T> GetEntities<T>(string json) where T : BaseEntity, new();
    }
}
