// Stand-in for the game's YooMoney payment server: signed JSON requests (HC_SIGN), shop items, payments that stay PENDING
// until a test's own call to /test/pay?status=SUCCESS (or CANCELED) settles them: the pending ones, or the one it names
// (&payment=ID, a later one at its first poll), non-consumed payments, mark consumed.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

public static class YooMoney
{
    const string Salt = "YOUR_SIGNING_SALT";

    class Payment
    {
        public string id, item, user, status = "PENDING", created;
        public bool consumed;
    }

    static readonly List<Payment> payments = new List<Payment>();
    static readonly Dictionary<string, string> answers = new Dictionary<string, string>();

    public static string SetAnswer(string status, string paymentId)
    {
        if (paymentId != null)
            answers[paymentId] = status;
        foreach (Payment p in payments)
            if (p.status == "PENDING" && (paymentId == null || p.id == paymentId))
                p.status = status;
        return "ok";
    }

    public static string Answer(string method, string body, string sign, string address)
    {
        JObject request = JObject.Parse(body);
        string requestId = (string)request["request_id"];
        if (sign != Sign(body, (int)request["game_id"]))
            return Error(requestId, "wrong sign", 403);
        var answer = new JObject { ["request_id"] = requestId };
        switch (method)
        {
            case "/shop_items":
                answer["items"] = new JObject
                {
                    ["com.talrinix.game.tempest.starter"] = Item("Starter pack", "A ship, her gear and 35000 gold", "299.00", "249.17"),
                    ["com.talrinix.game.tempest.full"] = Item("Full version", "Every sea and quest", "599.00", "499.17"),
                };
                return answer.ToString();
            case "/payment/new":
                var payment = new Payment { id = "pay" + (payments.Count + 1), item = (string)request["item_id"], user = (string)request["user_id"], created = DateTime.UtcNow.ToString("s") };
                payments.Add(payment);
                answer["payment_id"] = payment.id;
                answer["status"] = payment.status;
                answer["confirm_url"] = address + "confirm/" + payment.id;
                return answer.ToString();
            case "/payment/status":
                Payment asked = Find((string)request["payment_id"], (string)request["user_id"]);
                if (asked == null)
                    return Error(requestId, "no such payment", 404);
                if (asked.status == "PENDING" && answers.TryGetValue(asked.id, out string settled))
                    asked.status = settled;
                answer["payment_id"] = asked.id;
                answer["status"] = asked.status;
                answer["item_id"] = asked.item;
                answer["consumed"] = asked.consumed;
                answer["created_utc"] = asked.created;
                return answer.ToString();
            case "/payment/my_nonconsumed":
                var list = new JArray();
                foreach (Payment p in payments)
                    if (p.user == (string)request["user_id"] && p.status == "SUCCESS" && !p.consumed)
                        list.Add(new JObject { ["payment_id"] = p.id, ["item_id"] = p.item, ["status"] = p.status, ["created_utc"] = p.created });
                answer["payments"] = list;
                return answer.ToString();
            case "/payment/mark_consumed":
                Payment used = Find((string)request["payment_id"], (string)request["user_id"]);
                if (used == null || used.status != "SUCCESS")
                    return Error(requestId, "not paid", 409);
                used.consumed = true;
                return answer.ToString();
        }
        return Error(requestId, "unknown method", 400);
    }

    static Payment Find(string id, string user)
    {
        return payments.Find(p => p.id == id && p.user == user);
    }

    static JObject Item(string name, string description, string price, string noTaxPrice)
    {
        return new JObject { ["name"] = name, ["description"] = description, ["price"] = price, ["no_tax_price"] = noTaxPrice };
    }

    static string Error(string requestId, string error, int id)
    {
        return new JObject { ["error"] = error, ["error_id"] = id, ["request_id"] = requestId }.ToString();
    }

    static string Sign(string body, int gameId)
    {
        return Md5((Md5(body) + Md5(gameId + Salt)).ToLower());
    }

    static string Md5(string text)
    {
        using (MD5 md5 = MD5.Create())
        {
            var sb = new StringBuilder();
            foreach (byte b in md5.ComputeHash(Encoding.ASCII.GetBytes(text))) sb.Append(b.ToString("X2"));
            return sb.ToString();
        }
    }
}
