// Stand-in for the pages the app's web views open, the files it downloads and the address lookup.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace BillServer
{
    public static class Pages
    {
        public static void Map(WebApplication app, Server server)
        {
            app.MapGet("/Pages/ScanAchat", ctx => Html(ctx, server.Store, s => ScanAchat(s, ctx.Request.Query["jeton"])));
            app.MapPost("/Pages/ScanAchat/NotifierScan", ctx => Html(ctx, server.Store, s => NotifierScan(s, ctx.Request.Query["jeton"], ctx.Request.Query["code"])));
            app.MapGet("/Pages/{name}", ctx => Html(ctx, server.Store, s => Page(s, (string)ctx.Request.RouteValues["name"], ctx.Request.Query)));
            app.MapGet("/Fichiers/{name}.pdf", ctx => Send(ctx, server.Store, s => s.Global["FICHIERS"]?[(string)ctx.Request.RouteValues["name"]] is JObject f
                ? Pdf(new[] { (string)f["TITRE"], "" }.Concat(f["LIGNES"].Values<string>())) : null, "application/pdf"));
            app.MapGet("/Images/{name}", ctx => Send(ctx, server.Store, s => Png(), "image/png"));
            app.MapGet("/sms", ctx => Send(ctx, server.Store, s => Encoding.UTF8.GetBytes(new JArray(s.Global["sms"]?.Where(m => (string)m["NUMERO"] == ctx.Request.Query["numero"]) ?? new JToken[0]).ToString()), "application/json"));
        }

        static async System.Threading.Tasks.Task Send(HttpContext ctx, Store store, Func<Store, byte[]> make, string type)
        {
            byte[] bytes;
            lock (store.Lock) bytes = make(store);
            if (bytes == null) { ctx.Response.StatusCode = 404; return; }
            ctx.Response.ContentType = type;
            await ctx.Response.Body.WriteAsync(bytes);
        }

        static System.Threading.Tasks.Task Html(HttpContext ctx, Store store, Func<Store, string> body) =>
            Send(ctx, store, s => body(s) is string b ? Encoding.UTF8.GetBytes($"<!DOCTYPE html><html><head><meta charset=\"utf-8\"></head><body>{b}</body></html>") : null, "text/html; charset=utf-8");

        static string E(object text) => WebUtility.HtmlEncode(text?.ToString());

        /// <summary>An amount as the French write it: 2,15 €.</summary>
        public static string Euros(decimal amount, string unit = "€") => amount.ToString("0.00", CultureInfo.GetCultureInfo("fr-FR")) + " " + unit;

        /// <summary>A page of data/ (PAGES.name: TITRE, LIGNES), with its query's store and card shown when it names them.</summary>
        static string Page(Store store, string name, IQueryCollection query)
        {
            if (store.Global["PAGES"]?[name] is not JObject page) return null;
            var magasin = store.Magasins[(string)query["magasin"] ?? ""]?["MON_MAGASIN"]?["NOM_MAGASIN"];
            return $"<h1>{E(page["TITRE"])}</h1>" + (magasin != null ? $"<p>{E(magasin)}</p>" : "")
                + (!string.IsNullOrEmpty(query["carte"]) ? $"<p>Carte n° {E(query["carte"])}</p>" : "")
                + string.Concat(page["LIGNES"].Values<string>().Select(l => $"<p>{E(l)}</p>"));
        }

        /// <summary>The self-scanning basket of the token's device; the app calls NotifierScan(code) after each scan.</summary>
        static string ScanAchat(Store store, string token)
        {
            var session = store.Session(token);
            if (session == null) return null;
            var panier = session["PANIER"] as JArray ?? new JArray();
            return "<h1>Scan'achat</h1><table>" + string.Concat(panier.Select(p => $"<tr><td>{p["QUANTITE"]} x {E(p["DESIGNATION"])}</td><td>{Euros((decimal)p["PRIX"] * (int)p["QUANTITE"])}</td></tr>"))
                + $"</table><p>Total : {Euros(panier.Sum(p => (decimal)p["PRIX"] * (int)p["QUANTITE"]))}</p>"
                + $"<script>function NotifierScan(code){{fetch('/Pages/ScanAchat/NotifierScan?jeton={token}&code='+encodeURIComponent(code),{{method:'POST'}}).then(function(){{location.reload();}});}}</script>";
        }

        /// <summary>Adds the scanned product (by EAN) to the basket; an unknown code changes nothing.</summary>
        static string NotifierScan(Store store, string token, string code)
        {
            var session = store.Session(token);
            var produit = store.Global["PRODUITS"]?[code ?? ""];
            if (session == null || produit == null) return null;
            var panier = (JArray)(session["PANIER"] ??= new JArray());
            var ligne = panier.FirstOrDefault(p => (string)p["EAN"] == code);
            if (ligne != null) ligne["QUANTITE"] = (int)ligne["QUANTITE"] + 1;
            else panier.Add(new JObject { ["EAN"] = code, ["DESIGNATION"] = produit["DESIGNATION"], ["PRIX"] = produit["PRIX_NUMERIQUE"], ["QUANTITE"] = 1 });
            return ScanAchat(store, token);
        }

        /// <summary>The address lookup (GeoJSON features): the held addresses containing every word typed.</summary>
        public static JToken Addresses(Ctx c, string q)
        {
            var words = (q ?? "").ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var found = c.Store.Global["ADRESSES"]?.Where(a => words.Length > 0 && words.All(w => ((string)a["label"]).ToLowerInvariant().Contains(w))).Take(10) ?? Enumerable.Empty<JToken>();
            return new JObject { ["type"] = "FeatureCollection", ["features"] = new JArray(found.Select(a => new JObject { ["type"] = "Feature", ["properties"] = a.DeepClone() })) };
        }

        /// <summary>A one-page PDF holding the given lines of text.</summary>
        public static byte[] Pdf(IEnumerable<string> lines)
        {
            string Esc(string s) => new string((s ?? "").Select(ch => ch < 128 ? ch : '?').ToArray()).Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
            var text = "BT /F1 11 Tf 50 800 Td 14 TL " + string.Concat(lines.Select(l => $"({Esc(l)}) Tj T* ")) + "ET";
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>", "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
                $"<< /Length {text.Length} >>\nstream\n{text}\nendstream", "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Length; i++) { offsets.Add(pdf.Length); pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n"); }
            var xref = pdf.Length;
            pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n").Append(string.Concat(offsets.Select(o => $"{o:D10} 00000 n \n")));
            pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }

        /// <summary>A grey 4×4 PNG (images are not shipped: the host shows an image's name).</summary>
        static byte[] Png()
        {
            var raw = Enumerable.Range(0, 4).SelectMany(_ => new byte[] { 0 }.Concat(Enumerable.Repeat((byte)0xC0, 12))).ToArray();
            using var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal)) zs.Write(raw);
            using var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            void Chunk(string type, byte[] data)
            {
                var typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
                png.Write(BitConverter.GetBytes(data.Length).Reverse().ToArray());
                png.Write(typed);
                uint crc = 0xFFFFFFFF;
                foreach (var b in typed)
                {
                    crc ^= b;
                    for (int bit = 0; bit < 8; bit++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
                png.Write(BitConverter.GetBytes(~crc).Reverse().ToArray());
            }
            Chunk("IHDR", new byte[] { 0, 0, 0, 4, 0, 0, 0, 4, 8, 2, 0, 0, 0 });
            Chunk("IDAT", z.ToArray());
            Chunk("IEND", new byte[0]);
            return png.ToArray();
        }
    }
}
