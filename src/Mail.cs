using UnityEngine;

public class Mail : MonoBehaviour {
  /// <summary>
  /// Passes the mail fields to the Java plugin class, with the caption last in the Java call; works
  /// only on Android.
  /// </summary>
  public static void SendMail(string androidNativeCaption, string email, string subject, string body) {
    // using releases the Java class reference once the call returns.
    using (var pluginClass = new AndroidJavaClass("com.mycompany.mail.Plugin")) {
      pluginClass.CallStatic("sendMail", email, subject, body, androidNativeCaption);
    }
  }

  /// <summary>
  /// очень старый метод. можно использовать только для англоязычных сообщений.
  /// </summary>
  /// <param name="email">Email популятора.</param>
  /// <param name="subject">Тема сообщения.</param>
  /// <param name="text">Текст сообщения.</param>
  public static void EmailUs(string email, string subject, string text) {
    string escapedText = MyEscapeURL(text);
    Application.OpenURL("mailto:" + email + "?subject=" +
                        MyEscapeURL(subject) + "&body=" + escapedText);
  }

  private static string MyEscapeURL (string url) {
    // EscapeURL turns spaces into '+', which a mailto body may show literally, so each becomes
    // %20.
    return WWW.EscapeURL(url).Replace("+","%20");
  }

  /*
   * Обрабатывает результат работы плагина Mail
   * -1 - не указана строка email, 1 - в устройсве отсуствует аккаунт Gmail, 2 - email задан неверно. В противном случае ничего не вернет (значит все прошло успешно)
   */
  void OnMailFinished(string result) {
    switch (result) {
    case "-1":
      break;
    case "1":
      break;
    case "2":
      break;
    }
  }
}
