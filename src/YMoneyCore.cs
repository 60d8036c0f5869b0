using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using SimpleJSON.Ymoney;

/// <summary>
/// Client for the payment API. Every request body is JSON, signed into the HC_SIGN header, and
/// carries a random request_id that the response must echo back or the result is rejected.
/// </summary>
public class YMoneyCore : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so it stays null for scripts that read it earlier in the first frame.
    /// </summary>
    public static YMoneyCore Instance;

    #region MANDATORY
    public int gameId = 111; // game_id
    public int providerId = 629;  // provider_id
    public string clientApplicationKey = "YOUR_CLIENT_APPLICATION_KEY"; //ClientApplicationKey (YandexApi info)
    public string shopId = "YOUR_SHOP_ID"; //shops id (YandexApi info)
    public string authClientId = "YOUR_AUTH_CLIENT_ID"; //ClientApi id (SSO_OAuth_guide info)

    //SALT Unique key for signing data in requests to the API.
    private const string SALT = "YOUR_SIGNING_SALT";
    #endregion

    #region URLs
    private const string BASE_API_URL = "https://pay.talrinix.com/api/ymoney";
    private const string URL_GET_SHOP_ITEMS = "https://pay.talrinix.com/api/ymoney/shop_items"; //method: POST
    private const string URL_NEW_PAYMENT = "https://pay.talrinix.com/api/ymoney/payment/new"; //method: POST
    private const string URL_CHECK_STATUS = "https://pay.talrinix.com/api/ymoney/payment/status"; //method: POST
    private const string URL_GET_INVENTORY = "https://pay.talrinix.com/api/ymoney/payment/my_nonconsumed"; //method: POST
    private const string URL_CONSUME_ITEM = "https://pay.talrinix.com/api/ymoney/payment/mark_consumed"; //method: POST
    private const string TARGET_COUNTRY_URL = "http://ip-api.com/line/?fields=countryCode";
    private const string HC_COUNTRY_TEST_URL = "http://statistics.talrinix.com/game/api/common/country_code_by_ip/";
    #endregion

    /// <summary>
    /// Use this param in sandbox mode
    /// </summary>
    private const string SANBOX_PARAM = "?sandbox=true";

    /// <summary>
    /// Set by PurchaseItem so that TokenReceived can reuse the same user for the second NewPayment
    /// call.
    /// </summary>
    private string userEmail = "";
    private string userDeviceId = "";
    public string returnUrl;
    public bool sandbox;
    //Callback methods for direct purchase call
    private Action<string> paymentSuccess;    
    private Action<string, string> paymentError;
    /// <summary>
    /// 36 characters that RandomRequesId draws from.
    /// </summary>
    private const string glyphs = "abcdefghijklmnopqrstuvwxyz0123456789";

    #region JSON_CLASSES
    public class ShopItemsRequestData
    {
        public string request_id;    //random or sequential Requested id for data integrity check
        public int game_id;          //gameId param
        public int provider_id;      //providerId param
        public string lang; //"RU"     //Language User. Represented as ISO 639-1 A two digit code "RU" for Russian. Default "RU"
        public string currency; //"RUB" //Currency User. Represented as ISO 4217 The data is set automatically when calling CreatePayment
    }

    public class ShopItemData
    {
        public string item_id;      // ItemId from Item 
        public string name;         // Name 
        public string description;  // Description 180 letters
        /// <summary>
        /// Kept as a string with two decimals, so it is not parsed to a number here.
        /// </summary>
        public string price;        // Price with tax (2 numbers after comma “.”)
        public string no_tax_price; // Cost without tax (2 numbers after comma “.”)

        public ShopItemData (string itemId, string name, string description, string price, string no_tax_price)
        {
            item_id = itemId;
            this.name = name; 
            this.description = description;  
            this.price = price;  
            this.no_tax_price = no_tax_price;  
        }
    }

    public class NewPaymentRequestData 
    {
        public string request_id;       //random or sequential Requested id for data integrity check
        public int game_id;             //gameId param
        public int provider_id;         //providerId param
        public string lang; //"RU"      //Language User. Represented as ISO 639-1 A two digit code "RU" for Russian. Default "RU"
        public string currency;//"RUB"  //Currency User. Represented as ISO 4217 The data is set automatically when calling CreatePayment
        public string user_id;          //DeviceId codes. 
        public string user_email;       //User e-mail
        public string item_id;          //The id of the buyable item
        public string payment_token;    //payment_token from Yandex.Checkout SDK. (SSO_OAuth_Guide.pdf to know more)
        public string payment_method;   //YANDEX for mobile purchases (as opposed to saved cards). (SSO_OAuth_Guide.pdf to know more)
    }    

    public class NewPaymentReceivedData 
    {
        public string payment_id;    // — payment id
        public string status;        //  — payment status
        public string confirm_url;   //  — link 
        public string request_id;
    }

    public class CheckPaymentStatusRequestData
    {
        public string request_id;
        public int game_id;
        public int provider_id;
        public string user_id;
        public string payment_id;    //- payment id received after ‘Payment creation’ (NewPayment method)
    }

    public class CheckPaymentStatusReceivedData
    {
        public string payment_id;   // — payment id
        public string status;       // — payment status
        public string item_id;      // — the id of the paid item
        public bool consumed;       // — item has been consumed (see MarkConsumed method)
        public string created_utc;  // — date and time of payment creation
        public string request_id;  
    }

    public class GetInventoryRequestData
    {
        public string request_id;   //random or sequential Requested id for data integrity check
        public int game_id;         //gameId param
        public int provider_id;     //providerId param
        public string user_id;      //DeviceId codes.
    }

    public class GetInventoryReceivedData
    {
        /// <summary>
        /// Parsed item by item in GetInventoryCoroutine rather than by JsonUtility on this class.
        /// </summary>
        public List<InventoryItemData> payments;    //list of PaymentInfo-like structures, but without field 'status' and 'validated'
        public string request_id;
    }

    public class InventoryItemData
    {
        public string payment_id;   // — payment id
        public string item_id;      // — the id of the paid item
        public string status;       // — payment status
        public string created_utc;  // — date and time of payment creation

        public InventoryItemData(string paymentId, string itemId, string status, string createdUTC)
        {
            payment_id = paymentId;
            item_id = itemId;
            this.status = status;
            created_utc = createdUTC;
        }
    }

    public class ConsumeItemRequestData
    {
        public string request_id;   //random or sequential Requested id for data integrity check
        public int game_id;         //gameId param
        public string user_id;      //DeviceId codes.
        public int provider_id;     //providerId param
        public string payment_id;   // - payment id
    }

    public class ConsumeItemReceivedData
    {
        public string request_id;
    }

    public class ErrorReceivedData
    {
        public string error;        // Error message
        public int error_id;        // Error id
        public string request_id;
    }
    #endregion

    void Start()
    {
        // Keeps this object across scene loads, so pending payment coroutines are not killed by a
        // scene change.
        DontDestroyOnLoad(this);
        Instance = this;
        // Sandbox mode swaps in its own key and shop id, overwriting whatever the inspector held.
        if (sandbox)
        {
            clientApplicationKey = "YOUR_CLIENT_APPLICATION_KEY";
            shopId = "YOUR_SHOP_ID";
        }
        // Fills currentCountry in the background. Requests sent before it finishes use the "RU"
        // fallback for lang.
        StartCoroutine(GetCountry());
    }

    #region Shop Items
    /// <summary>
    /// Get items for sale
    /// </summary>
    /// <param name="itemCurrency">"RUB"  Currency User. Represented as ISO 4217 The data is set automatically when calling CreatePayment</param>
    /// <param name="onSuccess"> </param>
    /// <param name="onError"></param>
    public void GetShopItems(string itemCurrency, Action<List<ShopItemData>> onSuccess = null, Action<string> onError = null) 
    {
        ShopItemsRequestData data = new ShopItemsRequestData();
        data.request_id = RandomRequesId();//Random ID
        data.game_id = gameId;                                          
        data.provider_id = providerId;                                  
        // currentCountry holds a two-letter country code from the lookup, not a language code. It
        // stays empty until the lookup succeeds.
        data.lang = string.IsNullOrEmpty(currentCountry) ? "RU" : currentCountry;
        data.currency = itemCurrency;
        // The signature in the coroutine is computed over this exact string, so the body must not
        // be re-serialized after this point.
        string json = JsonUtility.ToJson(data);
        StartCoroutine(GetShopItemsCoroutine(json, data.request_id, onSuccess, onError));
    }
    
    /// <summary>
    /// Get items for sale Coroutine
    /// </summary>
    /// <param name="json"> json with parameters and data </param>
    /// <param name="requestId"> </param>
    /// <param name="onSuccess"></param>
    /// <param name="onError"></param>
    /// <returns></returns>
    private IEnumerator GetShopItemsCoroutine(string json, string requestId, Action<List<ShopItemData>> onSuccess = null, Action<string> onError = null)
    {
        UnityWebRequest www = CreateWebRequest(json, URL_GET_SHOP_ITEMS, GetSign(json, gameId));
        yield return www.SendWebRequest();

        // Only a connection failure skips parsing. HTTP error responses still reach the body
        // checks below.
        if (www.result == UnityWebRequest.Result.ConnectionError)
        {
            if (onError != null) onError(www.error);
        }
        else
        {
            Debug.Log("Received: " + www.downloadHandler.text);

            // Any body containing the text "error", even inside an item name or description, is
            // read as an ErrorReceivedData.
            if (www.downloadHandler.text.Contains("error"))//ExampleErrorReceivedData
            {
                var errorData = JsonUtility.FromJson<ErrorReceivedData>(www.downloadHandler.text);
                if (requestId.Equals(errorData.request_id))
                {
                    if (onError != null) onError(errorData.error + " (" + errorData.error_id + ")");
                }
                else
                {
                    if (onError != null) onError("Request IDs are different!");
                }
            }
            else
            {
                JSONNode parse = JSON.Parse(www.downloadHandler.text);

                // A response whose request_id differs from the one sent is treated as an error,
                // never as data.
                if (requestId.Equals(parse["request_id"].Value.ToString()))
                {
                    List<ShopItemData> itemsList = new List<ShopItemData>();
                    // "items" is an object keyed by item id, so the key becomes item_id and the
                    // list follows the object's key order.
                    JSONNode node = JSON.Parse(parse["items"].ToString());
                    foreach (string itemId in node.Keys)
                    {
                        JSONNode itemData = JSON.Parse(node[itemId].ToString());
                        itemsList.Add(new ShopItemData(itemId, (string)itemData["name"], (string)itemData["description"], (string)itemData["price"], (string)itemData["no_tax_price"]));
                    }
                    if (onSuccess != null) onSuccess(itemsList);
                }
                else
                {
                    if (onError != null) onError("Request IDs are different!");
                }
            }
        }
    }
    #endregion

    #region Inventory / Non-consumed items
    /// <summary>
    /// Get list items (non-consumed only) for device id
    /// </summary>
    /// <param name="deviceId">DeviceId codes.</param>
    /// <param name="onSuccess"></param>
    /// <param name="onError"></param>
    public void GetInventory(string deviceId, Action<List<InventoryItemData>> onSuccess = null, Action<string> onError = null) 
    {
        GetInventoryRequestData data = new GetInventoryRequestData();
        data.request_id = RandomRequesId();
        data.game_id = gameId;
        data.provider_id = providerId;
        data.user_id = deviceId;//DeviceId codes. 
        string json = JsonUtility.ToJson(data);
        StartCoroutine(GetInventoryCoroutine(json, data.request_id, onSuccess, onError));
    }
    
    private IEnumerator GetInventoryCoroutine(string json,string requestId, Action<List<InventoryItemData>> onSuccess = null, Action<string> onError = null)
    {
        UnityWebRequest www = CreateWebRequest(json, URL_GET_INVENTORY, GetSign(json, gameId));
        yield return www.SendWebRequest();

        if (www.result == UnityWebRequest.Result.ConnectionError)
        {
            if (onError != null) onError(www.error);
        }
        else
        {
            Debug.Log("Received: " + www.downloadHandler.text);

            if (www.downloadHandler.text.Contains("error"))//ExampleErrorReceivedData
            {
                var errorData = JsonUtility.FromJson<ErrorReceivedData>(www.downloadHandler.text);
                if (requestId.Equals(errorData.request_id))
                {
                    if (onError != null) onError(errorData.error + " (" + errorData.error_id + ")");
                }
                else
                {
                    if (onError != null) onError("Request IDs are different!");
                }
            }
            else
            {
                JSONNode parse = JSON.Parse(www.downloadHandler.text);
                if (requestId.Equals(parse["request_id"].Value.ToString()))
                {
                    JSONNode node = JSON.Parse(parse["payments"].ToString());
                    JSONArray payments = node.AsArray;
                    List<InventoryItemData> paymentsList = new List<InventoryItemData>();
                    // Entries of a SimpleJSON array enumerate as key/value pairs, and only the
                    // value is used.
                    foreach (KeyValuePair<string, JSONNode> entry in payments)
                    {
                        // Each array element holds payment_id, item_id, status and created_utc.
                        paymentsList.Add(JsonUtility.FromJson<InventoryItemData>(entry.Value.ToString()));
                    }
                    if (onSuccess != null) onSuccess(paymentsList);
                }
                else
                {
                    if (onError != null) onError("Request IDs are different!");
                }
            }
        }
    }
    #endregion

    #region Consume item
    /// <summary>
    /// Mark item as consumed by DeviceId and PaymentId
    /// </summary>
    /// <param name="deviceId">DeviceId codes.</param>
    /// <param name="paymentId">- payment id</param>
    /// <param name="itemId">- the id of the paid item</param>
    /// <param name="onSuccess"></param>
    /// <param name="onError"></param>
    public void ConsumeItem(string deviceId, string paymentId, string itemId,  Action<string> onSuccess, Action<string> onError = null)
    {
        ConsumeItemRequestData data = new ConsumeItemRequestData();
        data.request_id = RandomRequesId();
        data.game_id = gameId;
        data.provider_id = providerId;
        data.user_id = deviceId;//DeviceId codes 
        data.payment_id = paymentId;
        string json = JsonUtility.ToJson(data);
        // itemId is not sent. It is only handed back to onSuccess, since the response carries
        // nothing but request_id.
        StartCoroutine(ConsumeItemCoroutine(json, data.request_id, itemId, onSuccess, onError));
    }
    
    private IEnumerator ConsumeItemCoroutine(string json, string requestId, string itemId, Action<string> onSuccess, Action<string> onError = null)
    {
        UnityWebRequest www = CreateWebRequest(json, URL_CONSUME_ITEM, GetSign(json, gameId));
        yield return www.SendWebRequest();

        if (www.result == UnityWebRequest.Result.ConnectionError)
        {
            if (onError != null) onError(www.error);
        }
        else
        {
            Debug.Log("Received: " + www.downloadHandler.text);

            if (www.downloadHandler.text.Contains("error"))//ExampleErrorReceivedData
            {
                var errorData = JsonUtility.FromJson<ErrorReceivedData>(www.downloadHandler.text);
                if (requestId.Equals(errorData.request_id))
                {
                    if (onError != null) onError(errorData.error + " (" + errorData.error_id + ")");
                }
                else
                {
                    if (onError != null) onError("Request IDs are different!");
                }
            }
            else
            {
                var receivedData = JsonUtility.FromJson<ConsumeItemReceivedData>(www.downloadHandler.text);
                if (requestId.Equals(receivedData.request_id))
                {
                    if (onSuccess != null) onSuccess(itemId);
                }
                else
                {
                    if (onError != null) onError("Request IDs are different!");
                }
            }
        }
    }
    #endregion

    #region PURCHASE PARTS
    /// <summary>
    /// Purchase item of some currency
    /// </summary>
    /// <param name="deviceId">DeviceId codes.</param>
    /// <param name="itemId">The id of the buyable item</param>
    /// <param name="itemName">Not needed</param>
    /// <param name="itemDescription">Not needed</param>
    /// <param name="itemPrice">Not needed</param>
    /// <param name="itemCurrency">Currency User. Represented as ISO 4217 The data is set automatically when calling CreatePayment</param>
    /// <param name="onSuccess">Status: paymentSuccess(itemId)</param>
    /// <param name="onError">Status: paymentError(itemId, CANCELED)</param>
    /// <param name="mode">Not needed</param>
    /// <param name="email">User e-mail</param>
    public void PurchaseItem(string deviceId, string itemId, string itemName, string itemDescription, float itemPrice, string itemCurrency, Action<string> onSuccess = null, Action<string, string> onError = null, int mode = 0, string email = "")
    {
        // Stored in fields because TokenReceived and TokenCanceled arrive from native code without
        // callbacks. A second purchase started before the token arrives overwrites them.
        paymentSuccess = onSuccess;
        paymentError = onError;
        userEmail = email;
        userDeviceId = deviceId;

        // First call goes out with an empty token and method. The token path re-enters NewPayment
        // through TokenReceived.
        NewPayment(userDeviceId, itemCurrency, itemId, string.Empty, string.Empty, paymentSuccess, paymentError, userEmail); 
    }

    /// <summary>
    /// Expects "token,method,itemId,currency" with at least four comma-separated fields. Fewer
    /// fields throw IndexOutOfRangeException, and a comma inside the token shifts every later
    /// field.
    /// </summary>
    public void TokenReceived(string data)
    {
        string[] parameters = data.Split(',');
        string token = parameters[0];
        string paymentMethod = parameters[1];
        string itemId = parameters[2];
        string currency = parameters[3];

        NewPayment(userDeviceId, currency, itemId, token, paymentMethod, paymentSuccess, paymentError, userEmail);
    }

    /// <summary>
    /// Reports a cancel through the callback stored by the last PurchaseItem. It does nothing if
    /// that callback is null.
    /// </summary>
    public void TokenCanceled(string itemId)
    {
        paymentError?.Invoke(itemId, "YMoney tokenization result:RESULT_CANCELED");
    }
    #endregion

    #region New Payment
    /// <summary>
    /// Start Payment
    /// </summary>
    /// <param name="deviceId">DeviceId codes.</param>
    ///  <param name="itemCrrency">Currency User. Represented as ISO 4217 The data is set automatically when calling CreatePayment
    /// </param>
    /// <param name="itemId">The id of the buyable item</param>
    /// <param name="paymentToken">payment_token from Yandex.Checkout SDK (SSO_OAuth_guide info)</param>
    /// <param name="paymentMethod">Bank_card</param>
    /// <param name="onSuccess">Get action onSuccess(string msg)</param>
    /// <param name="onError">Get action onError(string msg)</param>
    /// <param name="email">User e-mail</param>
    public void NewPayment(string deviceId, string itemCrrency, string itemId, string paymentToken, string paymentMethod, Action<string> onSuccess = null, Action<string, string> onError = null, string email = "")
    {
        NewPaymentRequestData data = new NewPaymentRequestData();
        data.request_id = RandomRequesId();
        data.game_id = gameId;                                          
        data.provider_id = providerId;
        data.lang = string.IsNullOrEmpty(currentCountry) ? "RU" : currentCountry;
        data.currency = itemCrrency;
        data.user_id = deviceId;
        data.user_email = email;
        data.item_id = itemId;
        data.payment_token = paymentToken;
        data.payment_method = paymentMethod;
        string json = JsonUtility.ToJson(data);
        // deviceId is passed along separately because status polling needs it to build its own
        // requests.
        StartCoroutine(NewPaymentCoroutine(deviceId, json, data.request_id, itemId, onSuccess, onError));
    }

    private IEnumerator NewPaymentCoroutine(string deviceId, string json, string requestId, string itemId, Action<string> onSuccess = null, Action<string, string> onError = null)
    {
        UnityWebRequest www = CreateWebRequest(json, URL_NEW_PAYMENT, GetSign(json, gameId));

        yield return www.SendWebRequest();

        if (www.result == UnityWebRequest.Result.ConnectionError)
        {
            if (onError != null) onError(itemId, www.error);
        }
        else
        {
            Debug.Log("Received: " + www.downloadHandler.text);

            if (www.downloadHandler.text.Contains("error"))//ExampleErrorReceivedData
            {
                var errorData = JsonUtility.FromJson<ErrorReceivedData>(www.downloadHandler.text);
                if (requestId.Equals(errorData.request_id))
                {
                    if (onError != null) onError(itemId, errorData.error + " (" + errorData.error_id + ")");
                }
                else
                {
                    if (onError != null) onError(itemId, "Request IDs are different!");
                }
            }
            else
            {
                var newPaymentReceivedData = JsonUtility.FromJson<NewPaymentReceivedData>(www.downloadHandler.text);
                if (requestId.Equals(newPaymentReceivedData.request_id))
                {
                    // PENDING needs a confirm_url. PENDING without one falls through to the final
                    // branch and is reported as an error.
                    if (newPaymentReceivedData.status.Equals("PENDING") && !string.IsNullOrEmpty(newPaymentReceivedData.confirm_url))
                    {
                        // Marks this payment id in PlayerPrefs with the value 1 before the browser
                        // opens, so the mark exists even if the app is suspended.
                        PlayerPrefs.SetInt(newPaymentReceivedData.payment_id, 1);
                        Application.OpenURL(newPaymentReceivedData.confirm_url);
                    
                        CheckPaymentStatus(deviceId, newPaymentReceivedData.payment_id, itemId, onSuccess, onError);
                    }
                    else if (newPaymentReceivedData.status.Equals("SUCCESS"))
                    {
                        // A SUCCESS here is still confirmed through the status endpoint before
                        // onSuccess runs.
                        CheckPaymentStatus(deviceId, newPaymentReceivedData.payment_id, itemId, onSuccess, onError);
                    }
                    else
                    {
                        if (onError != null) onError(itemId, "YMoney payment status:" + newPaymentReceivedData.status);
                    }
                }
                else
                {
                    if (onError != null) onError(itemId, "Request IDs are different!");
                }
            }
        }
    }
    #endregion

    #region Check Payment
    /// <summary>
    /// Check payment status
    /// </summary>
    /// <param name="deviceId">DeviceId codes.</param>
    /// <param name="paymentId">- payment id received after ‘Payment creation’ (NewPayment method)</param>
    /// <param name="itemId">- the id of the paid item</param>
    /// <param name="onSuccess">Get action onSuccess(string msg)</param>
    /// <param name="onError">Get action onError(string msg)</param>
    public void CheckPaymentStatus(string deviceId, string paymentId, string itemId, Action<string> onSuccess = null, Action<string, string> onError = null)
    {
        // Each poll builds a new request with a fresh request_id, so the echo check applies to
        // every round.
        CheckPaymentStatusRequestData data = new CheckPaymentStatusRequestData();
        data.request_id = RandomRequesId();
        data.game_id = gameId;                                          
        data.provider_id = providerId;                                  
        data.user_id = deviceId;//DeviceId codes. 
        data.payment_id = paymentId;
        string json = JsonUtility.ToJson(data);
        StartCoroutine(CheckPaymentStatusCoroutine(deviceId, json, data.request_id, data.payment_id, itemId, onSuccess, onError));
    }
    
    private IEnumerator CheckPaymentStatusCoroutine(string deviceId, string json, string requestId, string paymentId, string itemId, Action<string> onSuccess = null, Action<string,string> onError = null)
    {
        // Uses real time, so a timeScale of 0 (a paused game) does not stall polling.
        yield return new WaitForSecondsRealtime(2);//wait for 2 seconds before checking the status

        UnityWebRequest www = CreateWebRequest(json, URL_CHECK_STATUS, GetSign(json, gameId));
        yield return www.SendWebRequest();

        if (www.result == UnityWebRequest.Result.ConnectionError)
        {
            if (onError != null)
            {
                onError(itemId, www.error);
            }
        }
        else
        {
            Debug.Log("Received: " + www.downloadHandler.text);

            if (www.downloadHandler.text.Contains("error"))//ExampleErrorReceivedData
            {
                var errorData = JsonUtility.FromJson<ErrorReceivedData>(www.downloadHandler.text);
                if (requestId.Equals(errorData.request_id))
                {
                    if (onError != null) onError(itemId, errorData.error + " (" + errorData.error_id + ")");
                }
                else
                {
                    if (onError != null) onError(itemId, "Request IDs are different!");
                }
            }
            else //payment status 
            {
                CheckPaymentStatusReceivedData receivedData = JsonUtility.FromJson<CheckPaymentStatusReceivedData>(www.downloadHandler.text);
                if (requestId.Equals(receivedData.request_id))
                {
                    // PENDING schedules another poll two seconds later, with no limit on the
                    // number of rounds.
                    if (receivedData.status.Equals("PENDING"))
                    {
                        Debug.Log("YMoney payment status:PENDING");
                        CheckPaymentStatus(deviceId, paymentId, itemId, onSuccess, onError);
                    }
                    else if (receivedData.status.Equals("SUCCESS"))
                    {
                        // onSuccess receives this fixed status text, not the item id.
                        if (onSuccess != null) onSuccess("YMoney payment status:SUCCESS");
                    }
                    else
                    {
                        if (onError != null) onError(itemId, "YMoney payment status:" + receivedData.status);
                    }
                }
                else
                {
                    if (onError != null) onError(itemId, "Request IDs are different!");
                }
            }
        }
    }

    #endregion

    #region Additional Utilities
    /// <summary>
    /// Adds one to count for every non-dictionary value at any depth. A null dictionary adds
    /// nothing.
    /// </summary>
    private static void ParseJSON(int level, Dictionary<string, object> dictToParse, ref int count)
    {
        if (dictToParse != null)
            foreach (KeyValuePair<string, object> entry in dictToParse)
            {
                if (entry.Value is Dictionary<string, object>)
                {
                    ParseJSON(level + 1, entry.Value as Dictionary<string, object>, ref count);
                }
                else
                    count++;
            }
    }

    /// <summary>
    /// Get MD5 sign from input string
    /// </summary>
    /// <param name="input">- MD5 base string</param>
    /// <returns></returns>
    public static string CreateMD5(string input)
    {
        // Use input string to calculate MD5 hash
        using (MD5 md5 = MD5.Create())
        {
            // The hash covers ASCII bytes, so the server must hash the same byte encoding to
            // match.
            byte[] inputBytes = Encoding.ASCII.GetBytes(input);
            byte[] hashBytes = md5.ComputeHash(inputBytes);

            // Convert the byte array to hexadecimal string
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hashBytes.Length; i++)
            {
                sb.Append(hashBytes[i].ToString("X2"));
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// Get HC_Sign for HTTP-header
    /// </summary>
    /// <param name="jsonBody">- json object</param>
    /// <param name="gameId">- game id</param>
    /// <returns></returns>
    public string GetSign(string jsonBody, int gameId)
    {
        // sign = MD5(lower(MD5(body) + MD5(gameId + SALT))). The inner halves are 32 hex
        // characters each, giving 64 lowercase characters. The outer hash comes back in uppercase
        // hex. For gameId 111 the second half hashes "111" followed by SALT. Changing the case
        // step or the order of the halves breaks verification.
        return CreateMD5((CreateMD5(jsonBody) + CreateMD5(gameId.ToString()+SALT)).ToLower());
    }
    
    /// <summary>
    /// Get device id
    /// </summary>
    /// <returns></returns>
    public string GetDeviceId()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }
    
    /// <summary>
    /// Get Random ID
    /// </summary>
    /// <returns>random id string</returns>
    private string RandomRequesId()
    {
        string retVString = "";
        // Random.Range with ints excludes the upper bound, so ids are 5 to 9 characters long.
        int lenght = UnityEngine.Random.Range(5, 10);
        for (int i = 0; i < lenght; i++)
        {
            // The upper bound glyphs.Length is exclusive, so the index stays within 0 to 35.
            retVString += glyphs[UnityEngine.Random.Range(0, glyphs.Length)];
        }
        return retVString;
    }

    /// <summary>
    /// Get user county
    /// </summary>
    /// <returns></returns>
    [NonSerialized]
    public string currentCountry;
    /// <summary>
    /// Tries the primary lookup first. On error it retries once with heroServer set, and that call
    /// never retries further. Either URL can be replaced through an environment variable.
    /// </summary>
    public IEnumerator GetCountry(bool heroServer = false)
    {
        WWW Query;
        if (heroServer)
        {
            Query = new WWW(Environment.GetEnvironmentVariable("YMONEY_COUNTRY_URL") ?? HC_COUNTRY_TEST_URL);
        }
        else
        {
            Query = new WWW(Environment.GetEnvironmentVariable("IP_API_COUNTRY_URL") ?? TARGET_COUNTRY_URL);
        }

        yield return Query;

        if (Query.error != null)
        {
            Debug.Log("Server does not respond : " + Query.error);
            if (!heroServer)
            {
                StartCoroutine(GetCountry(true));
            }
        }
        else
        {
            Debug.Log("getCountry = " + Query.text.ToUpper());
            // Keeps only the first two characters, upper-cased. It is left unchanged when both
            // lookups fail.
            currentCountry = Query.text.Substring(0, 2).ToUpper();
        }
        Query.Dispose();
    }

    /// <summary>
    /// Create basic WebRequest
    /// </summary>
    /// <param name="json"> - json to send</param>
    /// <param name="url"> - api url (URL_GET_SHOP_ITEMS, URL_NEW_PAYMENT, URL_CHECK_STATUS)</param>
    /// <param name="hcSign"> - sign for the HC_SIGN HTTP-header</param>
    public UnityWebRequest CreateWebRequest(string json, string url, string hcSign)
    {
        // Strips BASE_API_URL from the given constant and keeps only the path, so YMONEY_API_URL
        // can replace the host. The url must begin with BASE_API_URL. Example: URL_NEW_PAYMENT
        // becomes base + "/payment/new", plus "?sandbox=true" in sandbox mode.
        UnityWebRequest www = new UnityWebRequest((Environment.GetEnvironmentVariable("YMONEY_API_URL") ?? BASE_API_URL) + url.Substring(BASE_API_URL.Length) + (sandbox ? SANBOX_PARAM : ""), "POST");
        // The body is sent as UTF-8, while the signature hashed its ASCII bytes.
        byte[] bodyRaw = new System.Text.UTF8Encoding().GetBytes(json);
        www.uploadHandler = new UploadHandlerRaw(bodyRaw);
        www.downloadHandler = new DownloadHandlerBuffer();

        // The server checks this header against the body, so it must be computed from the same
        // json string.
        www.SetRequestHeader("HC_SIGN", hcSign);
        www.SetRequestHeader("Content-Type", "application/json");
        return www;
    }
    #endregion

    #region Swift methods
    public static void CallSwiftMethod(string app_key, string shop_id, string auth_id, string item_id, string item_name, string item_description, float item_price, string item_currency, string returnUrl, bool sandbox)
    {
    }
    #endregion

    public void TokenIOSTest(string test){
    Debug.Log("AAAAA_"+ test);
    }

}
