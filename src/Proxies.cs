// These are the call proxies the decompiled code calls, each forwarding to one plain operation.
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace App.Signing
{
    internal static class InstanceHolder004
    {
        internal static string ams(AccountEntry a)
        {
            return a.Name2;
        }
    }
    internal static class InstanceHolder005
    {
        internal static string amx(SigningRequest r)
        {
            return r.opis;
        }
    }
    internal static class InstanceHolder014
    {
        internal static string anq(string format, decimal a, decimal b)
        {
            return string.Format(format, a, b);
        }
    }
    internal static class InstanceHolder016
    {
        internal static MemoryStream anu(int capacity)
        {
            return new MemoryStream(capacity);
        }
    }
    internal static class InstanceHolder017
    {
        internal static string anw(string a, string b, string c)
        {
            return string.Concat(a, b, c);
        }
    }
    internal static class InstanceHolder037
    {
        internal static void aps(CertificateInfo c, string s)
        {
            c.SecondarySerialNumber = s;
        }
    }
    internal static class InstanceHolder042
    {
        internal static string aqc(ref DateTime d, string format)
        {
            return d.ToString(format);
        }
    }
    internal static class InstanceHolder050
    {
        internal static string aqu()
        {
            return Environment.NewLine;
        }
    }
    internal static class InstanceHolder064
    {
        internal static string arx(AccountEntry a)
        {
            return a.Name4;
        }
    }
    internal static class InstanceHolder065
    {
        internal static bool asc(SigningRequest r)
        {
            return r.zamknieta;
        }
    }
    internal static class InstanceHolder074
    {
        internal static string asu(string s)
        {
            return s.ToString();
        }
    }
    internal static class InstanceHolder079
    {
        internal static int atg(OrganizationUnit u)
        {
            return u.idJednostki;
        }
    }
    internal static class InstanceHolder094
    {
        internal static int auo(AccountEntry a)
        {
            return a.id;
        }
    }
    internal static class InstanceHolder095
    {
        internal static Delegate auq(Delegate a, Delegate b)
        {
            return Delegate.Combine(a, b);
        }
    }
    internal static class InstanceHolder112
    {
        internal static void awg(CertificateInfo c, X509Certificate2 certificate)
        {
            c.Certificate = certificate;
        }
    }
    internal static class InstanceHolder142
    {
        internal static void ayq(CertificateInfo c, bool b)
        {
            c.IsForeign = b;
        }
    }
    internal static class InstanceHolder147
    {
        internal static string aza(string[] parts)
        {
            return string.Concat(parts);
        }
    }
    internal static class InstanceHolder169
    {
        internal static int bax(OrganizationUnit u)
        {
            return u.ileKontrah;
        }
    }
    internal static class InstanceHolder170
    {
        internal static bool bbb(SigningRequest r)
        {
            return r.pewna;
        }
    }
    internal static class InstanceHolder179
    {
        internal static string bbt(ref int n)
        {
            return n.ToString();
        }
    }
    internal static class InstanceHolder202
    {
        internal static void bdr(CertificateInfo c, string s)
        {
            c.SerialNumber = s;
        }
    }
    internal static class InstanceHolder229
    {
        internal static DateTime bfu(AccountEntry a)
        {
            return a.dataModyfikacji;
        }
    }
    internal static class InstanceHolder230
    {
        internal static int bfz(SigningRequest r)
        {
            return r.ileP_doPodpisu;
        }
    }
    internal static class InstanceHolder239
    {
        internal static int bgr(string s)
        {
            return s.Length;
        }
    }
    internal static class InstanceHolder259
    {
        internal static string bij(OrganizationUnit u)
        {
            return u.nazwa;
        }
    }
    internal static class InstanceHolder260
    {
        internal static string bin(SigningRequest r)
        {
            return r.data;
        }
    }
    internal static class InstanceHolder304
    {
        internal static string bmd(ref decimal d)
        {
            return d.ToString();
        }
    }
    internal static class mv
    {
        internal static string bni(AccountEntry a)
        {
            return a.Name3;
        }
    }
    internal static class mw
    {
        internal static int bnn(SigningRequest r)
        {
            return r.id;
        }
    }
    internal static class nf
    {
        internal static string bof(string s, string a, string b)
        {
            return s.Replace(a, b);
        }
    }
    internal static class nh
    {
        internal static object boj()
        {
            return new object();
        }
    }
    internal static class nk
    {
        internal static int bor(TransferDocument t)
        {
            return t.id;
        }
    }
    internal static class no
    {
        internal static Delegate bpb(Delegate a, Delegate b)
        {
            return Delegate.Remove(a, b);
        }
    }
    internal static class op
    {
        internal static string brg(AccountEntry a)
        {
            return a.ktoModyfikowal;
        }
    }
    internal static class oq
    {
        internal static string brl(SigningRequest r)
        {
            return r.kwota;
        }
    }
    internal static class qh
    {
        internal static decimal buv(TransferDocument t)
        {
            return t.kwota;
        }
    }
    internal static class qk
    {
        internal static string bvd(TransferDocument t)
        {
            return t.Line3;
        }
    }
    internal static class ql
    {
        internal static DateTime bvh(TransferDocument t)
        {
            return t.data;
        }
    }
    internal static class qn
    {
        internal static string bvn(TransferDocument t)
        {
            return t.typ;
        }
    }
    internal static class qu
    {
        internal static string bwh(TransferDocument t)
        {
            return t.Line1;
        }
    }
    internal static class qw
    {
        internal static bool bwn(TransferDocument t)
        {
            return t.pewny;
        }
    }
    internal static class ra
    {
        internal static string bwz(TransferDocument t)
        {
            return t.Line2;
        }
    }
    internal static class rc
    {
        internal static string bxf(TransferDocument t)
        {
            return t.waluta;
        }
    }
    internal static class rf
    {
        internal static string bxn(TransferDocument t)
        {
            return t.podpisy;
        }
    }
    internal static class ri
    {
        internal static string[] bxu(int n)
        {
            return new string[n];
        }
    }
    internal static class rp
    {
        internal static string bym(AccountEntry a)
        {
            return a.opis;
        }
    }
    internal static class rq
    {
        internal static string byo(ref bool b)
        {
            return b.ToString();
        }
    }
    internal static class sb
    {
        internal static string bzm(TransferDocument t)
        {
            return t.rachNadawcy;
        }
    }
    internal static class si
    {
        internal static string caa(AccountEntry a)
        {
            return a.Name1;
        }
    }
    internal static class sx
    {
        internal static readonly MemoryStream cbb;
    }
    internal static class tr
    {
        internal static readonly X509Certificate2 cca;
    }
    internal static class ua
    {
        internal static int ccs(OrganizationUnit u)
        {
            return u.id;
        }
    }
    internal static class ub
    {
        internal static int ccw(SigningRequest r)
        {
            return r.ileP_CzesciowoPodpisanych;
        }
    }
}
