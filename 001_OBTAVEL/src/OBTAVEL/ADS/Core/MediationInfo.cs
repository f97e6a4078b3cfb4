using System;

namespace OBTAVEL.ADS.Core
{
    /// <summary>
    /// One provider entry of the settings: its network, a label that tells entries of one network
    /// apart, and the network's own settings text. Two entries are equal when net and label are,
    /// whatever their settings.
    /// </summary>
    [Serializable]
    public class MediationInfo
    {
        public string net;
        public string label;
        public string settings;

        public MediationInfo(string net) : this(net, string.Empty) { }

        public MediationInfo(string net, string label)
        {
            this.net = net;
            this.label = label;
            settings = string.Empty;
        }

        /// <summary>
        /// The name shown in logs and records, e.g. "AdMob/High", or the net alone without a label.
        /// </summary>
        public string identifier
        {
            get { return string.IsNullOrEmpty(label) ? net : net + "/" + label; }
        }

        public static MediationInfo CreateOBTAVELTargetLow()
        {
            return new MediationInfo(Mediation.AdNetwork.OBTAVELTarget, "Low");
        }

        public override bool Equals(object obj)
        {
            var other = obj as MediationInfo;
            return other != null && net == other.net && (label ?? string.Empty) == (other.label ?? string.Empty);
        }

        public override int GetHashCode()
        {
            return ((net ?? string.Empty) + "/" + (label ?? string.Empty)).GetHashCode();
        }
    }
}
