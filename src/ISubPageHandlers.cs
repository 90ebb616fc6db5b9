/*
 * Lets a sub page handle keyboard results through one method.
 */
using Hevo.Interface;

namespace Product.FuturePro
{
    public interface ISubPageHandlers {
        void handled_keyboard_event(object sender, KeyboardElfResultCastArgs e);
        
    }
}
