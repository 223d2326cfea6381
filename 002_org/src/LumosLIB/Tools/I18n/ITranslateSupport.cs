/*
 * Implemented by types that can produce a Translatable value of themselves through
 * ToTranslatableString.
 */
namespace LumosLIB.Tools.I18n {

    public interface ITranslateSupport {

        Translatable ToTranslatableString();

    }

}
