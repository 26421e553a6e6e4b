-- The CRM of carrier companies (connection string "QuaratraCrm").
CREATE TABLE clients (
    id serial PRIMARY KEY,
    status_id integer NOT NULL DEFAULT 0,
    legal_form integer NOT NULL DEFAULT 0,
    contract boolean NOT NULL DEFAULT false,
    phone text,
    date_create timestamp NOT NULL DEFAULT now()
);

CREATE TABLE client_requisites (
    id serial PRIMARY KEY,
    client_id integer NOT NULL,
    full_name text,
    short_name text,
    inn text,
    heads_name text,
    heads_phone text,
    plate text
);

CREATE TABLE client_comments (
    id serial PRIMARY KEY,
    client_id integer NOT NULL,
    text text,
    date_create timestamp NOT NULL DEFAULT now()
);

CREATE TABLE client_steps (
    id serial PRIMARY KEY,
    client_id integer NOT NULL,
    step integer NOT NULL DEFAULT 0,
    date_update timestamp NOT NULL DEFAULT now()
);

CREATE TABLE client_contracts (
    id serial PRIMARY KEY,
    client_id integer NOT NULL,
    number text,
    date timestamp NOT NULL DEFAULT now()
);

CREATE TABLE invoice_okep (
    id serial PRIMARY KEY,
    client_id integer NOT NULL,
    number text,
    date timestamp NOT NULL DEFAULT now(),
    paid boolean NOT NULL DEFAULT false
);

CREATE TABLE image_storage (
    id serial PRIMARY KEY,
    client_id integer NOT NULL,
    type integer NOT NULL,
    content bytea
);
