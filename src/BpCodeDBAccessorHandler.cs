/*
 * Looks up code models through the code database manager service, keeping found models in a
 * concurrent map so later lookups for the same code skip the service. The key-based and
 * product-class queries go straight to the service without caching.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Flight.Base;
using Ths.Sdk;
using Hevo.Interface.Rpc;
using System.Threading.Tasks;

namespace Product.FuturePro
{
    public class BpCodeDBAccessorHandler : ICodeDBAccessorService
    {
        ConcurrentDictionary<string, CodeModel> _codesDic = new ConcurrentDictionary<string, CodeModel>();
        ConcurrentDictionary<string, string> _codesFailedDic = new ConcurrentDictionary<string, string>();
        public CodeModel GetCodeModel(string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                return null;
            }
            // A code present in the failed map returns null without any lookup.
            if (_codesFailedDic.TryGetValue(code, out string _)) return null;
            var model = _codesDic.TryGetValue(code, out var m) ? m : null;
            // A null result is not stored, so an unknown code reaches the service on every call.
            // If two threads miss at once, AddOrUpdate keeps whichever model was written last.
            if (model == null)
            {
                model = AppService.GetService<ICodeDBManagerService>().GetCodeModel(code);
                if (model != null)
                {
                    _codesDic.AddOrUpdate(code, model, (k, oldValue) => model);
                }
            }
            return model;
        }

        public async Task<List<CodeModel>> GetCodeModelByKeyAsync(string key)
        {
            return await AppService.GetService<ICodeDBManagerService>().GetCodeModelByKeyAsync(key);
        }

        public List<CodeModel> GetCodeModelsByProductClass(ProductClass productClass)
        {
            return AppService.GetService<ICodeDBManagerService>().GetCodeModelsByProductClass(productClass);
        }
    }
}
