/// <summary>
/// Internal language codes: ru 0, en 1.
/// </summary>
enum ELangCode {
    ru,
    en
}
