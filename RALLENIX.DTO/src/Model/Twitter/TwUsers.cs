using System;
using Newtonsoft.Json;
using RALLENIX.DTO.Twitter.Helpers;
using System.Collections.Generic;

namespace RALLENIX.DTO.Model.Twitter
{
    // пользователи Twitter
    public class TwUsers
    {
        [JsonProperty]
        public bool contributors_enabled { get; set; } //true - другие аккаунты имеют разрешение работать с данными профиля. Прочие аккунты не зарегистрированные в системе не имеют права работать с данным профилем

        [JsonConverter(typeof(DateTimeConverter))]
        [JsonProperty]
        public DateTime created_at { get; set; }

        [JsonProperty]
        public bool default_profile { get; set; } // true - профиль пользователя не настроен. Он имеет настройки по умолчанию

        [JsonProperty]
        public bool default_profile_image { get; set; } // true - изображение пользователя не настроено. Оно имеет настройки по умолчанию

        [JsonProperty]
        public string description { get; set; } //описание профиля пользователя

        [JsonProperty]
        public TwUsersEntities entities { get; set; } //многомерный массив данных набора тегов URL-адресов различных сервисов (url, media, hastags, status, access token...). Приводится для обеспечения обратной совместимости. В будущем будет удалено

        [JsonProperty]
        public int favourites_count { get; set; } //количество аккаунтов, у которых отмеченны твиты автора как любимые

        [JsonProperty]
        public bool? follow_request_sent { get; set; } //false - запрос той же службе, что и приватный аккаунт. Поле оставлено для совместимости со старыми приложениями. Возвращается со значением false для общедоступных учетных записей

        [JsonProperty]
        public bool? following { get; set; } //false - текущий пользователь не смотрит этот профиль

        [JsonProperty]
        public int followers_count { get; set; } //количество подписчиков данного аккаунта

        [JsonProperty]
        public int friends_count { get; set; } // количество аккаунтов в друзьях у данного аккаунта

        [JsonProperty]
        public bool geo_enabled { get; set; } //true - подключен доступ к географической метке с твита

        [JsonProperty]
        public long id { get; set; } //id профиля

        [JsonProperty]
        public string id_str { get; set; } //id профиля

        [JsonProperty]
        public bool is_translator { get; set; } //true - если аккаунт отмечен администратором Twitter как приоритетный для запроса переводов. Практически не используется. Всегда возвращает false

        [JsonProperty]
        public string lang { get; set; } //язык, установленный для профиля по умолчанию 
        
        [JsonProperty]
        public int listed_count { get; set; } // Количество списков, в которых данный аккаунт подписан

        [JsonProperty]
        public string location { get; set; } // местоположение для аккаунта

        [JsonProperty]
        public string name { get; set; } // имя пользователя для профиля

        [JsonProperty]
        public bool? notifications { get; set; } //true - уведомления включены для данного аккаунта. Возвращается со значением false, если запрос не с авторизованного аккаунта

        [JsonProperty]
        public string profile_background_color { get; set; } // Шестнадцатиричный фоновый цвет профиля: например, 0099B9

        [JsonProperty]
        public string profile_background_image_url { get; set; } // ссылка на фоновое изображение профиля

        [JsonProperty]
        public string profile_background_image_url_https { get; set; } // ссылка на фоновое изображение профиля

        [JsonProperty]
        public bool profile_background_tile { get; set; } // true - режим "кафель" включен для фонового изображения профиля

        [JsonProperty]
        public string profile_banner_url { get; set; } // ссылка на баннер профиля, если он есть. См. API Методы GET users/show/:id

        [JsonProperty]
        public string profile_image_url { get; set; } //ссылка на изображение профиля по умолчанию

        [JsonProperty]
        public string profile_image_url_https { get; set; } // ссылка на изображение профиля защищенного по протоколу SSL

        [JsonProperty]
        public string profile_link_color { get; set; } // Шестнадцатиричный основной цвет связи профиля: например, 0099B9

        [JsonProperty]
        public string profile_sidebar_border_color { get; set; } // Шестнадцатиричный цвет границ боковой панели профиля: например, 0099B9

        [JsonProperty]
        public string profile_sidebar_fill_color { get; set; }

        [JsonProperty]
        public string profile_text_color { get; set; } // шестнадцатиричный цвет текста в профиле: например, 0099B9

        [JsonProperty]
        public bool profile_use_background_image { get; set; } // true - использовать фоновое изображение профиля

        [JsonProperty]
        public bool @protected { get; set; } //true -  аккаунт пользователя защищен. В этом случае необходимо производит запрос "запроса на подписку". Статус "запроса на подписку" установите в follow_request_sent

        [JsonProperty]
        public string screen_name { get; set; } //Никнейм пользователя

        [JsonProperty]
        public bool show_all_inline_media { get; set; } //true - "последние" фотографии/видео будут автоматически установлены для просмотра

        [JsonProperty]
        public TwTweets status { get; set; } // содержит массив последних твитов из аккаунта. При отсутствии твитов - данное поле не возвращается

        [JsonProperty]
        public int statuses_count { get; set; } // твиты(статусы) в аккаунте

        [JsonProperty]
        public string time_zone { get; set; } // Часовой пояс пользователя по установленному UTC

        [JsonProperty]
        public string url { get; set; } // Вэбсайт, ассоциированный с профилем пользователя

        [JsonProperty]
        public int? utc_offset { get; set; } // Информация о часовом поясе пользователя

        [JsonProperty]
        public bool verified { get; set; } // true - аккаунт подтвержден Twitter
        
        [JsonProperty]
        public string withheld_in_countries { get; set; }

        [JsonProperty]
        public string withheld_scope { get; set; }
    }

    // многомерный массив данных набора тегов URL-адресов различных сервисов (url, media, hastags, status, access token...)
    public class TwUsersEntities
    {
        // ссылки данного пользователя
        public TwUrl url { get; set; }

        // описание данного пользователя
        public TwDescription description { get; set; }
    }

    // Поиск пользователей с сообщениями в указанном диапазоне Twitter
    public class TwUsersIds
    {
        [JsonProperty]
        public List<string> ids { get; set; } // массив IDs пользователей

        [JsonProperty]
        public long next_cursor { get; set; } // id курсора для следующей страницы с результатами

        [JsonProperty]
        public string next_cursor_str { get; set; } // id курсора для следующей страницы с результатами
        
        [JsonProperty]
        public long previous_cursor { get; set; } // id курсора для предыдущей страницы с результатами
        
        [JsonProperty]
        public string previous_cursor_str { get; set; } // id курсора для предыдущей страницы с результатами
    }

    // Поиск пользователей по имени или id Twitter
    public class TwUsersList
    {
        [JsonProperty]
        public List<TwUsers> users { get; set; } //полный список пользователей

        [JsonProperty]
        public long next_cursor { get; set; } // id курсора для следующей страницы с результатами

        [JsonProperty]
        public string next_cursor_str { get; set; } // id курсора для следующей страницы с результатами

        [JsonProperty]
        public long previous_cursor { get; set; } // id курсора для предыдущей страницы с результатами
        
        [JsonProperty]
        public string previous_cursor_str { get; set; } // id курсора для предыдущей страницы с результатами
    }
}
