/*
 * Groups a set of personal profile fields for the "VK" network type, each as its own small
 * BaseFieldVM subclass held by VKSpecialInfo. Every subclass sets NetworkType to "VK" in its
 * constructor, while VKSpecialInfo itself leaves NetworkType and all its fields unset, so each
 * member stays null until a caller creates it. Most subclasses carry a single Selected string.
 * MainInLife, MainInPeople, Smoking and Alcohol also pair that string with an enum Type, and
 * MilitaryService holds a service record instead.
 */
using System;

namespace RALLENIX.DTO.NewMapedPageModelVM
{
    /// <summary>
    /// Класс с упрощенной структурой для ВК
    /// </summary>
    public class VKSpecialInfo : BaseFieldVM
    {
        /// <summary>
        /// Null until assigned, because VKSpecialInfo has no constructor, so a reader must check
        /// each of these fields before use.
        /// </summary>
        public MainInLife MainInLife;

        public MainInPeople MainInPeople;

        public Smoking Smoking;

        public Alcohol Alcohol;

        public Inspiration Inspiration;

        public Activities Activities;

        public Interests Interests;

        public FavouriteMusic FavouriteMusic;

        public FavouriteMovies FavouriteMovies;

        public FavouriteTVShows FavouriteTvShows;

        public FavouriteBooks FavouriteBooks;

        public FavouriteGames FavouriteGames;

        public MilitaryService MilitaryService;
    }

    // Мировозрение
    public class MainInLife : BaseFieldVM
    {
        public string Selected;
        /// <summary>
        /// Selected keeps the text as received and Type holds the matching enum value; nothing here
        /// keeps the two in agreement.
        /// </summary>
        public VKMainInLife Type;

        public MainInLife()
        {
            // Set by the constructor, so an object made with new already carries the network type,
            // and a deserializer that runs this constructor keeps it unless the payload overrides
            // it.
            NetworkType = "VK";
        }
    }

    // Главное в людях
    public class MainInPeople : BaseFieldVM
    {
        public string Selected;
        public VKMainInPeople Type;

        public MainInPeople()
        {
            NetworkType = "VK";
        }
    }

    // Курение
    public class Smoking : BaseFieldVM
    {
        public string Selected;
        /// <summary>
        /// Smoking and Alcohol share the VKSmokingAndAlcohol enum, so the same set of values
        /// applies to both.
        /// </summary>
        public VKSmokingAndAlcohol Type;

        public Smoking()
        {
            NetworkType = "VK";
        }
    }

    // Алкоголь
    public class Alcohol : BaseFieldVM
    {
        public string Selected;
        public VKSmokingAndAlcohol Type;

        public Alcohol()
        {
            NetworkType = "VK";
        }
    }

    // На кого похож
    public class Inspiration : BaseFieldVM
    {
        public string Selected;

        public Inspiration()
        {
            NetworkType = "VK";
        }
    }

    // Деятельность (Не в свойствах за это отвечает FieldOfActivity)
    public class Activities : BaseFieldVM
    {
        public string Selected;

        public Activities()
        {
            NetworkType = "VK";
        }
    }

    // Интересы
    public class Interests : BaseFieldVM
    {
        public string Selected;

        public Interests()
        {
            NetworkType = "VK";
        }
    }

    // Любимая музыка
    public class FavouriteMusic : BaseFieldVM
    {
        public string Selected;

        public FavouriteMusic()
        {
            NetworkType = "VK";
        }
    }

    // Любимые фильмы
    public class FavouriteMovies : BaseFieldVM
    {
        public string Selected;

        public FavouriteMovies()
        {
            NetworkType = "VK";
        }
    }

    // Любимые передачи
    public class FavouriteTVShows : BaseFieldVM
    {
        public string Selected;

        public FavouriteTVShows()
        {
            NetworkType = "VK";
        }
    }

    // Любимые книги
    public class FavouriteBooks : BaseFieldVM
    {
        public string Selected;

        public FavouriteBooks()
        {
            NetworkType = "VK";
        }
    }

    // Любимые игры
    public class FavouriteGames : BaseFieldVM
    {
        public string Selected;

        public FavouriteGames()
        {
            NetworkType = "VK";
        }
    }

    // Военная служба
    public class MilitaryService : BaseFieldVM
    {
            public string Country;
            public string MilitaryUnit;
            public DateTime DateFrom;
            /// <summary>
            /// Nullable, unlike DateFrom, so a service with no end can leave this null, while the
            /// start always holds a value and reads as default(DateTime) if never set.
            /// </summary>
            public DateTime? DateTo;
            public string MilitaryRank;

        public MilitaryService()
        {
            NetworkType = "VK";
        }
    }
}
