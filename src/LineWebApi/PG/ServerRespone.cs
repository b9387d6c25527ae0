/*
 * Envelope for every API reply, holding the request code, result code, user message, internal
 * error text and a JSON payload string. The generic subclass keeps its typed payload in
 * ResponeData, which is excluded from JSON. ToBase must therefore copy that payload into
 * ResponeJson before sending, and ToSub rebuilds a typed copy from ResponeJson on the receiving
 * side.
 */
using Newtonsoft.Json;

namespace LineWebApi.PG
{
    public class ServerRespone
    {
        public RequestCode RequestCode;
        public string ResponeJson;
        public ResponeCode ResponeCode;
        public string Msg;
        public string ErrorMsg_Internal;

        public ServerRespone(ClientRequest request, ResponeCode code) : this(request)
        {
            ResponeCode = code;
            Msg = ResponeCodeMsg.GetMsg(code);
        }

        /// <summary>
        /// A null request throws a NullReferenceException when Code is read.
        /// </summary>
        public ServerRespone(ClientRequest request)
        {
            RequestCode = request.Code;
        }

        public ServerRespone()
        {
        }

        public bool AnyError()
        {
            // This depends on the enum's numeric order: every code at or above Fail counts as an
            // error, so success codes must have lower values.
            return this.ResponeCode >= ResponeCode.Fail;
        }

        public ServerRespone<T> ToSub<T>()
        {
            T result = default(T);
            // An empty or missing payload leaves ResponeData at default(T), for example null for a
            // class or 0 for int.
            if (!string.IsNullOrEmpty(ResponeJson))
            {
                result = JsonConvert.DeserializeObject<T>(ResponeJson);
            }

            return new ServerRespone<T>
            {
                RequestCode = RequestCode,
                ResponeJson = this.ResponeJson,
                ErrorMsg_Internal = this.ErrorMsg_Internal,
                Msg = this.Msg,
                ResponeCode = this.ResponeCode,
                ResponeData = result,
            };
        }
    }

    public class ServerRespone<T> : ServerRespone
    {
        [JsonIgnore]
        public T ResponeData;

        public ServerRespone() : base()
        {
        }

        public ServerRespone ToBase()
        {
            // This overwrites any earlier ResponeJson and returns the same object, typed as the
            // base class.
            this.ResponeJson = JsonConvert.SerializeObject(this.ResponeData, Formatting.None);
            return this;
        }

        /// <summary>
        /// Sets the code and its matching Msg together and returns this, so it can be chained
        /// before ToBase.
        /// </summary>
        public ServerRespone<T> SetCode(ResponeCode code)
        {
            this.ResponeCode = code;
            this.Msg = ResponeCodeMsg.GetMsg(code);
            return this;
        }
    }
}
