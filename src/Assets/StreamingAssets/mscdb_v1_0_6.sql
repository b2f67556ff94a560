-- The app's database. mscdb_v1_0_6.bytes is made from this file (see README.md).
-- modification_id 1 is the 200-ruble note of 2017; side '1' is its front, '2' its back.
BEGIN;

DROP TABLE IF EXISTS string_res;
DROP TABLE IF EXISTS banknote_image;
DROP TABLE IF EXISTS sign_res;
DROP TABLE IF EXISTS sign;

-- Texts in both languages, read by StringDbHelper.
CREATE TABLE string_res (
    id         INTEGER PRIMARY KEY,
    rus_string TEXT NOT NULL,
    eng_string TEXT NOT NULL
);

-- The picture of one side of a banknote and of its other side (seen through the note against the light).
CREATE TABLE banknote_image (
    modification_id INTEGER NOT NULL,
    side            TEXT    NOT NULL,
    image_path      TEXT    NOT NULL,
    back_image_path TEXT    NOT NULL,
    PRIMARY KEY (modification_id, side)
);

-- One image a demonstration draws: position, size, scale and z-rotation in the picture, the pivot
-- (touch signs), the layer (below 0: behind the note) and the offsets it may move by when tilted.
CREATE TABLE sign_res (
    id           INTEGER PRIMARY KEY,
    res_path     TEXT NOT NULL,
    pos_x        REAL,
    pos_y        REAL,
    width        REAL,
    height       REAL,
    scale        REAL,
    rotate_angle REAL,
    pivot_x      REAL,
    pivot_y      REAL,
    layer        INTEGER,
    move_min_x   REAL,
    move_max_x   REAL,
    move_min_y   REAL,
    move_max_y   REAL
);

-- A security sign on one side of a banknote. Bounds are fractions of the note: the y bounds run
-- along its width and the x bounds along its height; sign_x/sign_y is the point shown when the
-- bounds cover the whole note. sign_type_id is SignType, sign_show_type SignShowType.
CREATE TABLE sign (
    id                     INTEGER PRIMARY KEY,
    modification_id        INTEGER NOT NULL,
    side                   TEXT    NOT NULL,
    sign_type_id           INTEGER NOT NULL,
    sign_show_type         INTEGER,
    name_id                INTEGER NOT NULL REFERENCES string_res (id),
    description_id         INTEGER NOT NULL REFERENCES string_res (id),
    sign_x                 REAL NOT NULL DEFAULT 0,
    sign_y                 REAL NOT NULL DEFAULT 0,
    sign_min_x             REAL NOT NULL,
    sign_max_x             REAL NOT NULL,
    sign_min_y             REAL NOT NULL,
    sign_max_y             REAL NOT NULL,
    sign_view_rotate_angle REAL,
    loupe_scale            REAL,
    sign_res1              INTEGER REFERENCES sign_res (id),
    sign_res2              INTEGER REFERENCES sign_res (id),
    sign_res3              INTEGER REFERENCES sign_res (id),
    sign_res4              INTEGER REFERENCES sign_res (id),
    sign_res5              INTEGER REFERENCES sign_res (id)
);

INSERT INTO string_res (id, rus_string, eng_string) VALUES
(101, 'Водяной знак', 'Watermark'),
(102, 'На просвет виден портрет и число 200.', 'Hold the note up to the light: a portrait and 200 appear.'),
(103, 'Микроперфорация', 'Microperforation'),
(104, 'На просвет мелкие отверстия складываются в число 200.', 'Against the light, tiny holes form the number 200.'),
(105, 'Микротекст', 'Microtext'),
(106, 'Под лупой в орнаменте видны мелкие надписи «200».', 'A loupe shows tiny "200" lettering in the pattern.'),
(107, 'Микропечать на поле', 'Fine print on the margin'),
(108, 'Под лупой видна тонкая надпись «Банк России».', 'A loupe shows thin "Bank of Russia" lettering.'),
(109, 'Кипп-эффект', 'Latent image'),
(110, 'При наклоне в орнаменте проявляются буквы «РФ».', 'Tilt the note and the letters "RF" appear in the pattern.'),
(111, 'Переливающаяся краска', 'Colour-shifting ink'),
(112, 'При наклоне эмблема меняет цвет с зелёного на синий.', 'Tilt the note and the emblem turns from green to blue.'),
(113, 'Подвижный блик', 'Rolling bar'),
(114, 'При наклоне вверх и вниз по гербу бежит яркая полоса.', 'Tilt the note up and down and a bright bar rolls over the emblem.'),
(115, 'Блик на цифрах', 'Gloss on the numbers'),
(116, 'Блик на числе 200 движется при наклоне в любую сторону.', 'The gloss on the 200 moves whichever way you tilt the note.'),
(117, 'Защитная нить', 'Security thread'),
(118, 'В окошках нити при наклоне смещаются знаки.', 'Marks in the thread windows shift as the note tilts.'),
(119, 'Нить с изображением', 'Thread with an image'),
(120, 'При наклоне на нити проступает изображение.', 'Tilt the note and an image shows on the thread.'),
(121, 'Полосы на нити', 'Striped thread'),
(122, 'При наклоне полосы на нити бегут навстречу друг другу.', 'Tilt the note and the stripes on the thread run towards each other.'),
(123, 'Полосы и изображение на нити', 'Stripes and an image on the thread'),
(124, 'Полосы на нити сменяются изображением при наклоне.', 'Tilt the note and the stripes give way to an image.'),
(125, 'Рельефные метки', 'Tactile marks'),
(126, 'Штрихи у края банкноты ощущаются на ощупь.', 'The strokes at the edge of the note can be felt.'),
(127, 'Рельефная надпись', 'Raised lettering'),
(128, 'Надпись «Билет Банка России» выпуклая на ощупь.', 'The "Bank of Russia note" lettering is raised to the touch.'),
(129, 'Микротекст на обороте', 'Microtext on the back'),
(130, 'Под лупой на обороте видны мелкие буквы.', 'A loupe shows tiny letters on the back.');

INSERT INTO banknote_image (modification_id, side, image_path, back_image_path) VALUES
(1, '1', 'Image/Banknotes/200/2017/front.png', 'Image/Banknotes/200/2017/back.png'),
(1, '2', 'Image/Banknotes/200/2017/back.png', 'Image/Banknotes/200/2017/front.png');

INSERT INTO sign_res (id, res_path, pos_x, pos_y, width, height, scale, rotate_angle, pivot_x, pivot_y, layer,
                      move_min_x, move_max_x, move_min_y, move_max_y) VALUES
-- lumen: images behind (layer -1) and in front (layer 0) of the note
(1, 'Image/Signs/200/watermark.png', -180, 10, 120, 150, 1, NULL, NULL, NULL, -1, NULL, NULL, NULL, NULL),
(2, 'Image/Signs/200/watermark_front.png', -180, 10, 120, 150, 1, NULL, NULL, NULL, 0, NULL, NULL, NULL, NULL),
(3, 'Image/Signs/200/perforation.png', 200, -60, 60, 30, 1, NULL, NULL, NULL, -1, NULL, NULL, NULL, NULL),
-- loupe: high-resolution pieces laid over the magnified note
(4, 'Image/Signs/200/microtext.png', 60, 40, 80, 20, 0.25, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
(5, 'Image/Signs/200/fine_print.png', 250, -110, 90, 12, 0.25, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
(6, 'Image/Signs/200/microtext_back.png', -40, 80, 80, 20, 0.25, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
-- kipp: Y and X images
(7, 'Image/Signs/200/kipp_y.png', 150, 70, 90, 40, 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
(8, 'Image/Signs/200/kipp_x.png', 150, 70, 90, 40, 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
-- OVI: top and bottom colours
(9, 'Image/Signs/200/ovi_green.png', -60, -70, 70, 70, 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
(10, 'Image/Signs/200/ovi_blue.png', -60, -70, 70, 70, 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
-- OVMI: empty background, background, gloss, mask and the gloss mask that moves
(11, 'Image/Signs/200/ovmi_empty.png', 90, -20, 80, 80, 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
(12, 'Image/Signs/200/ovmi_bg.png', 90, -20, 80, 80, 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
(13, 'Image/Signs/200/ovmi_gloss.png', 90, -20, 80, 80, 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
(14, 'Image/Signs/200/ovmi_mask.png', 90, -20, 80, 80, 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
(15, 'Image/Signs/200/ovmi_alpha.png', NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0.3, 0.3),
(16, 'Image/Signs/200/ovmi_alpha.png', 0.1, 0.2, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0.25, 0.35, 0.2, 0.4),
-- security thread: background, mask, two stripe sets that move apart, and the image that fades in
(17, 'Image/Signs/200/thread_bg.png', 30, 0, 24, 270, 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
(18, 'Image/Signs/200/thread_mask.png', 30, 0, 24, 270, 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
(19, 'Image/Signs/200/thread_set1.png', 30, 0, 24, 270, 1, NULL, NULL, NULL, NULL, 4, 6, 10, 12),
(20, 'Image/Signs/200/thread_set2.png', 30, 0, 24, 270, 1, NULL, NULL, NULL, NULL, 5, 3, 8, 9),
(21, 'Image/Signs/200/thread_image.png', 30, 0, 24, 270, 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
-- touch: the sign image; its pivot is where the picture centres
(22, 'Image/Signs/200/tactile_strokes.png', NULL, NULL, 120, 40, 1, NULL, 0.15, 0.45, NULL, NULL, NULL, NULL, NULL),
(23, 'Image/Signs/200/raised_lettering.png', NULL, NULL, 30, 160, 1, NULL, 0.87, 0.5, NULL, NULL, NULL, NULL, NULL);

INSERT INTO sign (id, modification_id, side, sign_type_id, sign_show_type, name_id, description_id,
                  sign_x, sign_y, sign_min_x, sign_max_x, sign_min_y, sign_max_y, sign_view_rotate_angle, loupe_scale,
                  sign_res1, sign_res2, sign_res3, sign_res4, sign_res5) VALUES
(1, 1, '1', 1, 3, 101, 102, 0.5, 0.2, 0, 1, 0, 1, NULL, NULL, 1, 2, NULL, NULL, NULL),
(2, 1, '1', 1, 4, 103, 104, 0, 0, 0.2, 0.35, 0.78, 0.9, NULL, NULL, 3, NULL, NULL, NULL, NULL),
(3, 1, '1', 2, 5, 105, 106, 0, 0, 0.55, 0.7, 0.55, 0.7, NULL, 3, 4, NULL, NULL, NULL, NULL),
(4, 1, '1', 2, 5, 107, 108, 0, 0, 0.05, 0.15, 0.8, 0.95, NULL, 4, 5, NULL, NULL, NULL, NULL),
(5, 1, '1', 3, 6, 109, 110, 0, 0, 0.7, 0.85, 0.7, 0.85, 90, NULL, 7, 8, NULL, NULL, NULL),
(6, 1, '1', 3, 7, 111, 112, 0, 0, 0.15, 0.4, 0.35, 0.5, NULL, NULL, 9, 10, NULL, NULL, NULL),
(7, 1, '1', 3, 8, 113, 114, 0, 0, 0.35, 0.6, 0.55, 0.7, NULL, NULL, 11, 12, 13, 14, 15),
(8, 1, '1', 3, 9, 115, 116, 0, 0, 0.35, 0.6, 0.55, 0.7, NULL, NULL, 11, 12, 13, 14, 16),
(9, 1, '1', 3, 10, 117, 118, 0.5, 0, 0, 1, 0.5, 0.58, NULL, NULL, 17, 18, 19, 20, NULL),
(10, 1, '1', 3, 11, 119, 120, 0.5, 0, 0, 1, 0.5, 0.58, NULL, NULL, 17, 18, 19, 20, 21),
(11, 1, '1', 3, 12, 121, 122, 0.5, 0, 0, 1, 0.5, 0.58, NULL, NULL, 17, 18, 19, 20, NULL),
(12, 1, '1', 3, 13, 123, 124, 0.5, 0, 0, 1, 0.5, 0.58, NULL, NULL, 17, 18, 19, 20, 21),
(13, 1, '1', 4, 14, 125, 126, 0, 0, 0.4, 0.5, 0.05, 0.25, NULL, NULL, 22, NULL, NULL, NULL, NULL),
(14, 1, '1', 4, 14, 127, 128, 0, 0, 0.2, 0.8, 0.85, 0.9, NULL, NULL, 23, NULL, NULL, NULL, NULL),
(15, 1, '2', 2, 5, 129, 130, 0, 0, 0.3, 0.5, 0.2, 0.4, NULL, 3, 6, NULL, NULL, NULL, NULL);

COMMIT;
