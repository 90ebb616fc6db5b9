/*
 * ActivityModel maps a task's JSON fields (state, name, progress data and content) through
 * System.Text.Json names, and ServiceModel holds a service's remaining days, end time and a
 * fee-display flag.
 */
using System;
using System.Text.Json.Serialization;

namespace Product.FuturePro
{
    public class ActivityModel
    {
        /// <summary>
        /// With no JsonPropertyName, the serializer uses the name Id as is.
        /// </summary>
        public string Id { get; set; }
        [JsonPropertyName("state")]
        public bool State { get; set; }
        [JsonPropertyName("task_name")]
        public string Name { get; set; }
        [JsonPropertyName("progress_data")]
        public string Data { get; set; }
        [JsonPropertyName("progress_content")]
        public string Progress { get; set; }
    }

    /// <summary>
    /// 续费数据
    /// </summary>
    public class ServiceModel
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public int LeftDays { get; set; }
        public DateTime LeftDateTime { get; set; }
        public bool IsShowFee { get; set; }
    }
}
