// Stand-in for Xamarin.Essentials' Android DeviceInfo (and its DevicePlatform, DeviceIdiom,
// DeviceType): the stand-in phone is a virtual Android 13 phone.
using System;

namespace Xamarin.Essentials
{
    public static class DeviceInfo
    {
        public static string Model
        {
            get { return "StandIn Phone"; }
        }

        public static string Manufacturer
        {
            get { return "StandIn"; }
        }

        public static string Name
        {
            get { return "StandIn Phone"; }
        }

        public static string VersionString
        {
            get { return "13"; }
        }

        public static DevicePlatform Platform
        {
            get { return DevicePlatform.Android; }
        }

        public static DeviceIdiom Idiom
        {
            get { return DeviceIdiom.Phone; }
        }

        public static DeviceType DeviceType
        {
            get { return DeviceType.Virtual; }
        }
    }

    public enum DeviceType
    {
        Unknown = 0,
        Physical = 1,
        Virtual = 2
    }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        private readonly string m_Platform;

        private DevicePlatform(string platform)
        {
            m_Platform = platform;
        }

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public bool Equals(DevicePlatform other)
        {
            return m_Platform == other.m_Platform;
        }

        public override bool Equals(object obj)
        {
            return obj is DevicePlatform && Equals((DevicePlatform)obj);
        }

        public override int GetHashCode()
        {
            return m_Platform == null ? 0 : m_Platform.GetHashCode();
        }

        public override string ToString()
        {
            return m_Platform ?? string.Empty;
        }
    }

    public readonly struct DeviceIdiom : IEquatable<DeviceIdiom>
    {
        private readonly string m_Idiom;

        private DeviceIdiom(string idiom)
        {
            m_Idiom = idiom;
        }

        public static DeviceIdiom Phone { get; } = new DeviceIdiom("Phone");

        public bool Equals(DeviceIdiom other)
        {
            return m_Idiom == other.m_Idiom;
        }

        public override bool Equals(object obj)
        {
            return obj is DeviceIdiom && Equals((DeviceIdiom)obj);
        }

        public override int GetHashCode()
        {
            return m_Idiom == null ? 0 : m_Idiom.GetHashCode();
        }

        public override string ToString()
        {
            return m_Idiom ?? string.Empty;
        }
    }
}
