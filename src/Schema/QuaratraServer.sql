-- The haulage service's database (connection string "QuaratraServer").
CREATE TABLE accreditation_driver (
    id serial PRIMARY KEY,
    name text,
    surname text,
    middle_name text,
    confirm boolean NOT NULL DEFAULT false,
    identification_document integer NOT NULL DEFAULT 0,
    document_number text,
    phone1 text,
    phone2 text,
    created_at timestamp NOT NULL DEFAULT now(),
    updated_at timestamp NOT NULL DEFAULT now(),
    status boolean NOT NULL DEFAULT false,
    wait boolean NOT NULL DEFAULT false,
    accreditation_id integer NOT NULL DEFAULT 0
);

CREATE TABLE accreditation_truck (
    id serial PRIMARY KEY,
    plate text,
    confirm boolean NOT NULL DEFAULT false,
    brand text,
    tonnage integer NOT NULL DEFAULT 0,
    city integer NOT NULL DEFAULT 0,
    track integer NOT NULL DEFAULT 0,
    laden integer NOT NULL DEFAULT 0,
    empty integer NOT NULL DEFAULT 0,
    trailer_type integer NOT NULL DEFAULT 0,
    vehicle_certificate text,
    device_id integer NOT NULL DEFAULT 0,
    glonass boolean NOT NULL DEFAULT false,
    identification_document integer NOT NULL DEFAULT 0,
    document_number text,
    created_at timestamp NOT NULL DEFAULT now(),
    updated_at timestamp NOT NULL DEFAULT now(),
    status boolean NOT NULL DEFAULT false,
    wait boolean NOT NULL DEFAULT false,
    accreditation_id integer NOT NULL DEFAULT 0
);

CREATE TABLE accreditation_trailer (
    id serial PRIMARY KEY,
    plate text,
    confirm boolean NOT NULL DEFAULT false,
    tonnage integer NOT NULL DEFAULT 0,
    vehicle_certificate text,
    identification_document integer NOT NULL DEFAULT 0,
    document_number text,
    created_at timestamp NOT NULL DEFAULT now(),
    updated_at timestamp NOT NULL DEFAULT now(),
    status boolean NOT NULL DEFAULT false,
    wait boolean NOT NULL DEFAULT false
);

CREATE TABLE companies (
    id serial PRIMARY KEY,
    name text,
    legal_address text,
    inn text,
    ogrn text
);

CREATE TABLE users (
    id serial PRIMARY KEY,
    company_id integer NOT NULL DEFAULT 0,
    username text,
    full_name text,
    email text
);

CREATE TABLE user_driver (
    id serial PRIMARY KEY,
    user_id integer NOT NULL,
    driver_id integer NOT NULL
);

CREATE TABLE user_truck (
    id serial PRIMARY KEY,
    user_id integer NOT NULL,
    truck_id integer NOT NULL
);

CREATE TABLE user_trailer (
    id serial PRIMARY KEY,
    user_id integer NOT NULL,
    trailer_id integer NOT NULL
);

CREATE TABLE user_current_work (
    id serial PRIMARY KEY,
    user_id integer NOT NULL,
    truck_id integer NOT NULL,
    status integer NOT NULL DEFAULT 0,
    step_id integer NOT NULL DEFAULT 0
);

CREATE TABLE places (
    id serial PRIMARY KEY,
    name text,
    latitude numeric NOT NULL DEFAULT 0,
    longitude numeric NOT NULL DEFAULT 0
);

CREATE TABLE cultures (
    id serial PRIMARY KEY,
    name text
);

CREATE TABLE requests (
    id serial PRIMARY KEY,
    status integer NOT NULL DEFAULT 0,
    place_load integer NOT NULL,
    place_unload integer NOT NULL,
    culture_id integer NOT NULL,
    dispatcher_id integer NOT NULL,
    created_at timestamp NOT NULL DEFAULT now()
);

CREATE TABLE request_shipping_days (
    id serial PRIMARY KEY,
    request_id integer NOT NULL,
    date timestamp NOT NULL,
    volume integer NOT NULL DEFAULT 0
);

CREATE TABLE images (
    id serial PRIMARY KEY,
    model text NOT NULL,
    model_id integer NOT NULL,
    content bytea
);
